/*
 * Stores and restores objects that write themselves through onSerializableSave and read themselves
 * back through onSerializableLoad. save serializes the whole object into memory before it takes
 * the shared lock and opens the key, so a serializer that fails never touches the registry. load
 * reads the bytes under the same lock, releases the lock, and only then deserializes.
 */
using System;
using System.IO;
using OpenNETCF.Win32;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;

namespace com.prirevia.mobile.winmo.core
{
    /// <summary>
    /// Keeps each serialized object as one binary value, named by the object's name, under the
    /// current user's application key. Every failure comes out as a CMException.
    /// </summary>
    public class RegistrySerializer : ISerializer
    {
        private const string KEY = "Software\\" + CMProductName.PRODUCT_NAME;

        // Mono's registry fails a write that overlaps another on the same key, so the options
        // saved from the logon task and from an event handler take turns.
        private static readonly object registryLock = new object();

        public void save(IVMSerializable object_Renamed, string name)
        {
            try
            {
                // Building the bytes before locking keeps the lock held only for the registry
                // write.
                MemoryStream bytes = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(bytes);
                object_Renamed.onSerializableSave(writer);
                // Flushing before ToArray puts any bytes the writer still buffers into the array.
                writer.Flush();

                lock (registryLock)
                {
                    // CreateSubKey opens the key, or makes it on the first save, so save needs no
                    // setup beforehand.
                    RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY);
                    try
                    {
                        key.SetValue(name, bytes.ToArray(), RegistryValueKind.Binary);
                    }
                    finally
                    {
                        key.Close();
                    }
                }
            }
            catch (CMException)
            {
                // A CMException from the object's own save passes through as it is instead of
                // being wrapped a second time.
                throw;
            }
            catch (Exception e)
            {
                throw new CMException(CMErrors.ERROR_REGISTRY, "can't save '" + name + "'", e);
            }
        }

        public void load(IVMSerializable object_Renamed, string name)
        {
            byte[] bytes = null;
            try
            {
                lock (registryLock)
                {
                    // The key is opened read-only. A missing key leaves bytes null, and so does a
                    // value that is absent or not binary, because the as cast gives null.
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY, false);
                    if (key != null)
                    {
                        try
                        {
                            bytes = key.GetValue(name) as byte[];
                        }
                        finally
                        {
                            key.Close();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new CMException(CMErrors.ERROR_REGISTRY, "can't read '" + name + "'", e);
            }
            // This check sits outside the first try, so the catch there does not rewrap it as a
            // read failure.
            if (bytes == null)
                throw new CMException(CMErrors.ERROR_REGISTRY, "no saved '" + name + "'");

            try
            {
                object_Renamed.onSerializableLoad(new BinaryReader(new MemoryStream(bytes)));
            }
            catch (CMException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Failures while decoding the bytes get the serialization code, which keeps them
                // apart from registry access errors.
                throw new CMException(CMErrors.ERROR_SERIALIZATION, "can't load '" + name + "'", e);
            }
        }
    }
}
