// Stand-in for the WpfAnimatedGif library, which no package registry serves. It holds only the
// members the VOP pages call and plays a GIF's frames on an Image through a WPF animation clock.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace WpfAnimatedGif
{
    /// <summary>
    /// Unlike WpfAnimatedGif, this stub registers no AnimatedSource attached property, so setting
    /// the source from XAML has no effect. Only calls from code to SetAnimatedSource animate an
    /// image.
    /// </summary>
    public static class ImageBehavior
    {
        private static readonly DependencyProperty AnimationControllerProperty =
            DependencyProperty.RegisterAttached("AnimationController", typeof(ImageAnimationController), typeof(ImageBehavior));

        /// <summary>
        /// Shows the source on the image; a GIF with several frames is animated, looping.
        /// </summary>
        public static void SetAnimatedSource(Image image, ImageSource source)
        {
            ImageAnimationController old = GetAnimationController(image);
            if (old != null)
                old.Stop();
            image.SetValue(AnimationControllerProperty, null);
            image.Source = source;

            BitmapDecoder decoder = GetDecoder(source as BitmapImage);
            if (decoder is GifBitmapDecoder && decoder.Frames.Count > 1)
                image.SetValue(AnimationControllerProperty, new ImageAnimationController(image, CreateAnimation(decoder)));
        }

        /// <summary>
        /// The controller of the image's animation, or null when the source is not animated.
        /// </summary>
        public static ImageAnimationController GetAnimationController(Image image)
        {
            return (ImageAnimationController)image.GetValue(AnimationControllerProperty);
        }

        private static BitmapDecoder GetDecoder(BitmapImage bitmap)
        {
            if (bitmap == null)
                return null;
            if (bitmap.StreamSource != null)
            {
                bitmap.StreamSource.Position = 0;
                return BitmapDecoder.Create(bitmap.StreamSource, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            }
            if (bitmap.UriSource == null)
                return null;
            Uri uri = bitmap.UriSource;
            if (!uri.IsAbsoluteUri)
                uri = new Uri(new Uri("pack://application:,,,/"), uri.OriginalString.Replace('\\', '/'));
            return BitmapDecoder.Create(uri, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
        }

        /// <summary>
        /// Draws every frame over the ones before it (GIF frames may cover only part of the picture)
        /// and puts the full pictures on a timeline by their delays.
        /// </summary>
        private static ObjectAnimationUsingKeyFrames CreateAnimation(BitmapDecoder decoder)
        {
            BitmapFrame first = decoder.Frames[0];
            int width = Query(decoder.Metadata, "/logscrdesc/Width", first.PixelWidth);
            int height = Query(decoder.Metadata, "/logscrdesc/Height", first.PixelHeight);
            Rect full = new Rect(0, 0, width, height);

            ObjectAnimationUsingKeyFrames animation = new ObjectAnimationUsingKeyFrames();
            TimeSpan time = TimeSpan.Zero;
            BitmapSource background = null;
            foreach (BitmapFrame frame in decoder.Frames)
            {
                BitmapMetadata metadata = frame.Metadata as BitmapMetadata;
                Rect area = new Rect(Query(metadata, "/imgdesc/Left", 0), Query(metadata, "/imgdesc/Top", 0), frame.PixelWidth, frame.PixelHeight);
                BitmapSource picture = Render(background, null, frame, area, width, height);
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(picture, KeyTime.FromTimeSpan(time)));

                int delay = Query(metadata, "/grctlext/Delay", 10);
                time += TimeSpan.FromMilliseconds((delay > 0 ? delay : 10) * 10);

                // Disposal 2 clears the frame's area, 3 restores the picture before it.
                int disposal = Query(metadata, "/grctlext/Disposal", 0);
                if (disposal == 2)
                    background = Render(background, new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(full), new RectangleGeometry(area)), null, area, width, height);
                else if (disposal != 3)
                    background = picture;
            }
            animation.Duration = time;
            // This stub always loops forever. By default, WpfAnimatedGif takes the repeat count
            // from the GIF's own metadata, so a GIF meant to play once loops here.
            animation.RepeatBehavior = RepeatBehavior.Forever;
            return animation;
        }

        private static BitmapSource Render(BitmapSource background, Geometry clip, BitmapSource frame, Rect area, int width, int height)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                if (background != null)
                {
                    if (clip != null)
                        dc.PushClip(clip);
                    dc.DrawImage(background, new Rect(0, 0, width, height));
                    if (clip != null)
                        dc.Pop();
                }
                if (frame != null)
                    dc.DrawImage(frame, area);
            }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        private static int Query(BitmapMetadata metadata, string query, int defaultValue)
        {
            object value = metadata != null && metadata.ContainsQuery(query) ? metadata.GetQuery(query) : null;
            return value != null ? Convert.ToInt32(value) : defaultValue;
        }
    }

    public class ImageAnimationController
    {
        private readonly Image m_image;
        private readonly ObjectAnimationUsingKeyFrames m_animation;
        private readonly AnimationClock m_clock;

        internal ImageAnimationController(Image image, ObjectAnimationUsingKeyFrames animation)
        {
            m_image = image;
            m_animation = animation;
            m_clock = animation.CreateClock();
            image.ApplyAnimationClock(Image.SourceProperty, m_clock);
        }

        /// <summary>
        /// Pauses on the frame with the given index.
        /// </summary>
        public void GotoFrame(int index)
        {
            m_clock.Controller.Pause();
            m_clock.Controller.Seek(m_animation.KeyFrames[index].KeyTime.TimeSpan, TimeSeekOrigin.BeginTime);
        }

        public void Play()
        {
            m_clock.Controller.Resume();
        }

        internal void Stop()
        {
            m_clock.Controller.Stop();
            m_image.ApplyAnimationClock(Image.SourceProperty, null);
        }
    }
}
