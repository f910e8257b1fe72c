/*
 * Exposes the library's default images in two forms: System.Drawing bitmaps read from the
 * generated Resources class, and WPF pack URI strings for images embedded in the
 * Goujianwu.VisualLib assembly.
 */
using System.Drawing;
using Braletor.Goujianwu.VisualLib.Properties;

namespace Braletor.Goujianwu.VisualLib.Pictures
{
    public static class GjwPictures
    {
        public static Bitmap DefaultFileThumbnail
        {
            get { return Resources.pic_file_default_thumbnail; }
        }

        public static string DefaultFileThumbnailUri
        {
            // The pack URI resolves only while the assembly name and resource path stay exactly as
            // written; renaming either breaks image loading at run time, not at compile time.
            get { return "pack://application:,,,/Goujianwu.VisualLib;component/Resources/pic_file_default_thumbnail.png"; }
        }

        public static string DefaultFolderThumbnailUri
        {
            get { return "pack://application:,,,/Goujianwu.VisualLib;component/Resources/pic_folder_default_thumbnail.png"; }
        }

        public static string PicQuestionMarkUri
        {
            get { return "pack://application:,,,/Goujianwu.VisualLib;component/Resources/pic_question_mark.png"; }
        }

        public static Bitmap Empty
        {
            get { return Resources.pic_empty; }
        }
    }
}
