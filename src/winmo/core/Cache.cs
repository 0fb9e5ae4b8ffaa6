/*
 * Stores cache files in one directory, optionally encrypted with a symmetric key and optionally
 * zlib-compressed on read. writeDB writes raw bytes and puts the IV in front when encryption is
 * on. readDB reverses that by layering decryption and decompression over the file stream before
 * handing it to VMMemDatabase. Failed reads of files that exist delete them, while list, clear and
 * delete work on the directory's plain file names.
 */
using System;

using com.prirevia.mobile.vm;
using System.IO;
using System.Security.Cryptography;
using com.prirevia.mobile.jzlib;
using com.prirevia.mobile.common;
using System.Drawing;

namespace com.prirevia.mobile.winmo.core
{
    class Cache : IVMCache
    {
        private static Type CLASS = typeof(Cache);

        private String cacheDir;
        private bool isDemoMode;
        private SymmetricAlgorithm crypto = null;

        public Cache(String cacheDir, bool isDemoMode, String keyType, byte[] key)
        {
            this.cacheDir = cacheDir;
            this.isDemoMode = isDemoMode;
            // A null directory falls back to a folder under the user's application data. The
            // trailing backslash is needed because every path below is built by plain
            // concatenation with a file name.
            if (this.cacheDir == null)
                this.cacheDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\IBM Prirevia Mobile";

            if (!this.cacheDir.EndsWith("\\"))
                this.cacheDir += "\\";

            if (!Directory.Exists(this.cacheDir))
                Directory.CreateDirectory(this.cacheDir);

            // The three AES key types each create a Rijndael instance with the given key. Any
            // other key type, including null, leaves crypto null, and reads and writes then skip
            // encryption.
            if (CMUrlConstants.KEY_AES_128.CompareTo(keyType) == 0)
            {
                crypto = System.Security.Cryptography.Rijndael.Create();
                crypto.Key = key;
            }
            else if (CMUrlConstants.KEY_AES_192.CompareTo(keyType) == 0)
            {
                crypto = System.Security.Cryptography.Rijndael.Create();
                crypto.Key = key;
            }
            else if (CMUrlConstants.KEY_AES_256.CompareTo(keyType) == 0)
            {
                crypto = System.Security.Cryptography.Rijndael.Create();
                crypto.Key = key;
            }
        }

        public bool canWrite()
        {
            // Demo mode, used by Program for the offline demo inbox, reports the cache as not
            // writable.
            return !isDemoMode;
        }

        public void onCacheSaveImage(string fileName, IVMImage image)
        {
        }

        public IVMImage onCacheLoadImage(String fileName)
        {
            String path = cacheDir + fileName;
            // A missing file, or one that Bitmap cannot decode, yields null rather than an
            // exception.
            if (!System.IO.File.Exists(path)) return null;

            //Create and populate image object
            Bitmap pic;
            try
            {
                pic = new Bitmap(cacheDir + fileName);
            }
            catch (Exception e)
            {
                VM.log(GetType(), VM.WARN, "failed to load bitmap " + fileName, e);
                return null;
            }

            return new RenderImage(pic);
        }

        public Entry[] list()
        {
            DirectoryInfo info = new DirectoryInfo(cacheDir);
            FileInfo[] files = info.GetFiles();
            Entry[] rt = new Entry[files.Length];

            for (int i = 0; i < files.Length; i++)
            {
                rt[i] = new Entry();
                rt[i].filename = files[i].Name;
                // Length is a long, and the int cast keeps it intact only up to int.MaxValue.
                rt[i].size = (int)files[i].Length;
            }

            return rt;
        }

        public IVMReader readDB(string filename, bool compressed)
        {
            FileStream fis = null;
            CryptoStream cis = null;
            ZInputStream zis = null;
            bool deleteIfError = false;

            try
            {
                fis = new FileStream(cacheDir + filename, FileMode.Open, FileAccess.Read);
                Stream dataIs = fis;

                if (crypto != null)
                {
                    // writeDB put the IV in front of the encrypted bytes.
                    byte[] iv = new byte[crypto.IV.Length];
                    // The IV length is the algorithm's block length, the same number of bytes
                    // writeDB put in front of the ciphertext.
                    fis.Read(iv, 0, iv.Length);
                    cis = new CryptoStream(fis, crypto.CreateDecryptor(crypto.Key, iv), CryptoStreamMode.Read);
                    dataIs = cis;
                }

                if (compressed)
                {
                    zis = new ZInputStream(dataIs);
                    dataIs = zis;
                }

                return VMMemDatabase.fromInputStream(dataIs);
            }
            catch (FileNotFoundException e)
            {
                // A missing file is an ordinary cache miss and is left in place. Any other
                // failure, such as bad decryption or a corrupt stream, marks the file for
                // deletion.
                VM.log(CLASS, VM.WARN, "error trying to read '" + filename + "'", e);
                return null;
            }
            catch (Exception e)
            {
                VM.log(CLASS, VM.WARN, "error trying to read '" + filename + "'", e);
                deleteIfError = true;
                return null;
            }
            finally
            {
                // Streams are closed innermost first, each in its own try, so one failing close
                // does not skip the rest. The delete runs only after the file stream is closed,
                // since Windows will not delete a file that is still open.
                try
                {
                    if (zis != null)
                        zis.Close();
                }
                catch (Exception)
                {
                }

                try
                {
                    if (cis != null)
                        cis.Close();
                }
                catch (Exception)
                {
                }

                try
                {
                    if (fis != null)
                        fis.Close();

                    if (deleteIfError)
                        delete(filename);
                }
                catch (Exception)
                {
                }
            }
        }

        public void writeDB(string filename, byte[] bytes)
        {
            FileStream fs = null;
            CryptoStream cs = null;

            try
            {
                // FileMode.Create replaces any existing file of the same name.
                fs = new FileStream(cacheDir + filename, FileMode.Create, FileAccess.Write);
                Stream os = fs;

                if (crypto != null)
                {
                    // The IV is written unencrypted ahead of the ciphertext so readDB can read it
                    // back before building its decryptor. FlushFinalBlock writes the last padded
                    // block.
                    fs.Write(crypto.IV, 0, crypto.IV.Length);
                    cs = new CryptoStream(fs, crypto.CreateEncryptor(crypto.Key, crypto.IV), CryptoStreamMode.Write);
                    cs.Write(bytes, 0, bytes.Length);
                    cs.FlushFinalBlock();
                }
                else
                {
                    os.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (cs != null)
                    cs.Close();

                if (fs != null)
                    fs.Close();
            }
        }

        public void clear()
        {
            // Each file is deleted separately, so a file that cannot be removed is logged at trace
            // level and the rest are still deleted.
            foreach (String f in Directory.GetFiles(cacheDir))
            {
                try
                {
                    File.Delete(f);
                }
                catch (Exception)
                {
                    VM.log(CLASS, VM.LOGLEVEL_TRACE, "couldn't delete cache file '" + f + "'");
                }
            }
        }

        public void delete(string filename)
        {
            try
            {
                File.Delete(cacheDir + filename);
            }
            catch (Exception)
            {
                VM.log(CLASS, VM.LOGLEVEL_TRACE, "couldn't delete cache file '" + filename + "'");
            }
        }
    }
}
