// Stand-in for the FreeImage .NET wrapper (FreeImageAPI.dll), which no package registry serves.
// A thin P/Invoke over the native FreeImage library from Debian (libfreeimage3: libfreeimage.so.3),
// holding only the members 018_VELLENODataBase calls. The native library does the real decoding and encoding.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace FreeImageAPI
{
    public enum FREE_IMAGE_FORMAT
    {
        FIF_UNKNOWN = -1,
        FIF_JPEG = 2,
        FIF_PNG = 13,
        FIF_TIFF = 18
    }

    public enum FREE_IMAGE_LOAD_FLAGS
    {
        DEFAULT = 0
    }

    public enum FREE_IMAGE_SAVE_FLAGS
    {
        PNG_DEFAULT = 0,
        PNG_Z_BEST_SPEED = 0x0001,
        PNG_Z_DEFAULT_COMPRESSION = 0x0006,
        PNG_Z_BEST_COMPRESSION = 0x0009,
        PNG_Z_NO_COMPRESSION = 0x0100,
        JPEG_QUALITYSUPERB = 0x80,
        JPEG_QUALITYGOOD = 0x0100,
        JPEG_QUALITYNORMAL = 0x0200,
        JPEG_QUALITYAVERAGE = 0x0400,
        JPEG_QUALITYBAD = 0x0800,
        TIFF_NONE = 0x0800,
        TIFF_CCITTFAX4 = 0x2000
    }

    /// <summary>Handle of a native bitmap.</summary>
    public struct FIBITMAP
    {
        internal IntPtr data;

        public bool IsNull { get { return data == IntPtr.Zero; } }

        public void SetNull() { data = IntPtr.Zero; }
    }

    /// <summary>Handle of a native multi-page bitmap.</summary>
    public struct FIMULTIBITMAP
    {
        internal IntPtr data;

        public bool IsNull { get { return data == IntPtr.Zero; } }

        public void SetNull() { data = IntPtr.Zero; }
    }

    public static class FreeImage
    {
        private const string Lib = "libfreeimage.so.3";

        [DllImport(Lib)] private static extern IntPtr FreeImage_OpenMemory(IntPtr data, uint size);
        [DllImport(Lib)] private static extern void FreeImage_CloseMemory(IntPtr stream);
        [DllImport(Lib)] private static extern FREE_IMAGE_FORMAT FreeImage_GetFileTypeFromMemory(IntPtr stream, int size);
        [DllImport(Lib)] private static extern IntPtr FreeImage_LoadFromMemory(FREE_IMAGE_FORMAT fif, IntPtr stream, int flags);
        [DllImport(Lib)] private static extern uint FreeImage_GetBPP(IntPtr dib);
        [DllImport(Lib)] private static extern IntPtr FreeImage_ConvertTo8Bits(IntPtr dib);
        [DllImport(Lib)] private static extern int FreeImage_Save(FREE_IMAGE_FORMAT fif, IntPtr dib, string filename, int flags);
        [DllImport(Lib)] private static extern void FreeImage_Unload(IntPtr dib);
        [DllImport(Lib)] private static extern IntPtr FreeImage_OpenMultiBitmap(FREE_IMAGE_FORMAT fif, string filename, int create_new, int read_only, int keep_cache_in_memory, int flags);
        [DllImport(Lib)] private static extern void FreeImage_AppendPage(IntPtr bitmap, IntPtr data);
        [DllImport(Lib)] private static extern int FreeImage_GetPageCount(IntPtr bitmap);
        [DllImport(Lib)] private static extern int FreeImage_CloseMultiBitmap(IntPtr bitmap, int flags);

        /// <summary>
        /// Decodes the image the stream holds: its callers hand in a stream just written, so a seekable
        /// stream is read from its start. The format is taken from the image's own signature when it has
        /// one, else the given format is used; format returns the one decoded.
        /// </summary>
        public static FIBITMAP LoadFromStream(Stream stream, FREE_IMAGE_LOAD_FLAGS flags, ref FREE_IMAGE_FORMAT format)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            byte[] bytes = copy.ToArray();

            FIBITMAP dib = new FIBITMAP();
            GCHandle pin = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            IntPtr mem = FreeImage_OpenMemory(pin.AddrOfPinnedObject(), (uint)bytes.Length);
            try
            {
                FREE_IMAGE_FORMAT found = FreeImage_GetFileTypeFromMemory(mem, 0);
                if (found != FREE_IMAGE_FORMAT.FIF_UNKNOWN)
                {
                    format = found;
                }
                dib.data = FreeImage_LoadFromMemory(format, mem, (int)flags);
            }
            finally
            {
                FreeImage_CloseMemory(mem);
                pin.Free();
            }
            return dib;
        }

        public static uint GetBPP(FIBITMAP dib)
        {
            return FreeImage_GetBPP(dib.data);
        }

        public static FIBITMAP ConvertTo8Bits(FIBITMAP dib)
        {
            FIBITMAP converted = new FIBITMAP();
            converted.data = FreeImage_ConvertTo8Bits(dib.data);
            return converted;
        }

        public static bool Save(FREE_IMAGE_FORMAT type, FIBITMAP dib, string filename, FREE_IMAGE_SAVE_FLAGS flags)
        {
            return FreeImage_Save(type, dib.data, filename, (int)flags) != 0;
        }

        public static void Unload(FIBITMAP dib)
        {
            if (!dib.IsNull)
            {
                FreeImage_Unload(dib.data);
            }
        }

        public static FIMULTIBITMAP OpenMultiBitmap(FREE_IMAGE_FORMAT fif, string filename, bool create_new, bool read_only, bool keep_cache_in_memory, FREE_IMAGE_LOAD_FLAGS flags)
        {
            FIMULTIBITMAP bitmap = new FIMULTIBITMAP();
            bitmap.data = FreeImage_OpenMultiBitmap(fif, filename, create_new ? 1 : 0, read_only ? 1 : 0, keep_cache_in_memory ? 1 : 0, (int)flags);
            return bitmap;
        }

        public static void AppendPage(FIMULTIBITMAP bitmap, FIBITMAP data)
        {
            FreeImage_AppendPage(bitmap.data, data.data);
        }

        public static int GetPageCount(FIMULTIBITMAP bitmap)
        {
            return FreeImage_GetPageCount(bitmap.data);
        }

        public static bool CloseMultiBitmap(FIMULTIBITMAP bitmap, FREE_IMAGE_SAVE_FLAGS flags)
        {
            return FreeImage_CloseMultiBitmap(bitmap.data, (int)flags) != 0;
        }
    }
}
