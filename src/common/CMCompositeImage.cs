namespace com.prirevia.mobile.common
{
    using System.Collections;
    using System.IO;
    using System;
    using IVMImage = com.prirevia.mobile.vm.IVMImage;
    using IVMSerializable = com.prirevia.mobile.vm.IVMSerializable;
    using VMPoint = com.prirevia.mobile.vm.VMPoint;

    /// <summary>
    /// An image stored as a grid of tiles, where edge tiles take the remainder of the width or
    /// height.
    /// </summary>
    public abstract class CMCompositeImage : System.Object, IVMImage, IVMSerializable
    {
        abstract public void onImageGetRGB(int[] rgb, int offset, int scanLength, int x, int y, int cx, int cy);
        abstract public void  onImageSetRGB(int[] rgb, int offset, int scanLength, int x, int y, int cx, int cy);
        abstract public void  onImageSaveEncodedImage(int imageType, Stream out_Renamed);

        // CMCompositeImage is a composition of sub images, e.g. "tiles", together with a few dynamic methods
        //  for standard image services (getSize, getRGB). Subclasses are expected to:
        //	1. implement the standard image methods (getSize, getRGB, setRGB, saveEncodedImage)
        //		Executing classes should not need to do anything (e.g., instantiate buffers) that could
        //		be determined by the base class methods.
        //  2. Call constructor with width, height, tileSize
        //	3. Add tiles as they become available. Because of the use of hashtable internally, and
        //		to avoid synchronization, there should be a maximum of one writer and no reader on
        //		any object at a time, which should typically occur by construction.

        internal const byte FORMAT = (byte)4;

        virtual protected internal VMPoint Size
        {
            set
            {
                // No synchronization here because it is only usable during construction
                m_size = value;
            }
        }

        public virtual int TileSize
        {
            get
            {
                // No synchronization here because it is constant for an object
                return m_tileSize;
            }
        }

        virtual protected internal ICMImageFactory ImageFactory
        {
            get
            {
                // No synchronization here because it is constant for an object
                return m_imageFactory;
            }
        }

        public virtual int NumRows
        {
            get
            {
                // No synchronization here because it is constant for an object
                return m_numRows;
            }
        }

        public virtual int NumColumns
        {
            get
            {
                // No synchronization here because it is constant for an object
                return m_numColumns;
            }
        }

        /// <summary>
        /// Each key is a VMPoint for the column and row of a tile.
        /// </summary>
        private Hashtable m_images; // Of com.prirevia.mobile.vm.IVMImage indexed by VMPoint for x, y in tile space
        /// <summary>
        /// Blank tiles with the same width and height share one image object.
        /// </summary>
        private Hashtable m_blankImageCache; // Of com.prirevia.mobile.vm.IVMImage indexed by VMPoint for width/height
        private int m_tileSize;
        private int m_numRows;
        private int m_numColumns;
        private VMPoint m_size;
        private ICMImageFactory m_imageFactory;

        private Hashtable BlankImageCache
        {
            get
            {
                // Synchronization depends on images being held in a map - sensible for
                //  this purpose but won't be appropriate for all composites of course
                lock (this)
                {
                    if (m_blankImageCache == null)
                    {
                        m_blankImageCache = Hashtable.Synchronized(new Hashtable(3));
                    }

                    return m_blankImageCache;
                }
            }
        }

        public CMCompositeImage(ICMImageFactory imageFactory)
        {
            m_imageFactory = imageFactory;
        }

        public CMCompositeImage(ICMImageFactory imageFactory, BinaryReader din)
        {
            m_imageFactory = imageFactory;
            onSerializableLoad(din);
        }

        public CMCompositeImage(ICMImageFactory imageFactory, int width, int height, int tileSize)
        {
            m_imageFactory = imageFactory;
            init(width, height, tileSize);
        }

        public VMPoint onImageGetSize()
        {
            return m_size;
        }

        ///<summary> Second-stage constructor to be called by subclasses when the image size is known
        ///         Intended for subclasses which don't have the data on which to do image sizing until
        ///         after the call to the constructor of this base class.
        ///         This avoids writes in a parent class constructor.
        ///     
        ///</summary>
        protected internal virtual void init(int width, int height, int tileSize)
        {
            lock (this)
            {
                this.Size = new VMPoint(width, height);
                m_tileSize = tileSize;
                // A width of 250 with a tile size of 100 gives 3 columns, and the last one is 50
                // wide.
                m_numColumns = (int) System.Math.Ceiling((System.Double) width / tileSize);
                m_numRows = (int) System.Math.Ceiling((System.Double) height / tileSize);
                m_images = initTiles();
            }
        }

        private Hashtable initTiles()
        {
            Hashtable images = Hashtable.Synchronized(new Hashtable());
            for (int i = 0; i < NumColumns; i++)
            {
                for (int j = 0; j < NumRows; j++)
                {
                    VMPoint tileSize = calcTileSize(i, j);
                    if (images is CMLinkedHashtable)
                    {
                        ((CMLinkedHashtable) images).put(new VMPoint(i, j), createBlankImage(tileSize.x, tileSize.y));
                    }
                    else
                    {
                        images[new VMPoint(i, j)] = createBlankImage(tileSize.x, tileSize.y);
                    }
                }
            }
            return images;
        }

        private VMPoint calcTileSize(int x, int y)
        {
            if (x >= 0 && x < NumColumns && y >= 0 && y < NumRows)
            {
                int width = m_tileSize;
                if ((x * m_tileSize) + m_tileSize > onImageGetSize().x)
                {
                    // When the size divides evenly the last tile is already full size, so this
                    // branch does not run for it.
                    width = onImageGetSize().x % m_tileSize;
                }

                int height = m_tileSize;
                if ((y * m_tileSize) + m_tileSize > onImageGetSize().y)
                {
                    height = onImageGetSize().y % m_tileSize;
                }

                return new VMPoint(width, height);
            }
            else
            {
                throw new System.ArgumentException("Tile doesn't exist at (" + x + ", " + y + ")");
            }
        }

        // Create a new blank IVMImage for the specified dimensions, or retrieve it from the
        // cache if it exists.
        // Synchronized because it uses the blank image map but can't be a full method synch
        //  because it is recursively called from within the locked section of init
        private IVMImage createBlankImage(int w, int h)
        {
            lock (this)
            {
                VMPoint dim = new VMPoint(w, h);

                // The check looks in the values while the read uses dim as a key.
                if (BlankImageCache.ContainsValue(dim))
                {
                    return (IVMImage) BlankImageCache[dim];
                }
                else
                {
                    try
                    {
                        // An IOException from the factory is rethrown as SystemException with the
                        // original text.
                        IVMImage img = ImageFactory.create(w, h);
                        // Cached images are also placed in the grid, so the dispose loops below
                        // can reach the same object twice.
                        BlankImageCache[dim] = img;
                        return img;
                    }
                    catch (System.IO.IOException e)
                    {
                        throw new System.SystemException("Can't create blank image from imageFactory: " + e.ToString());
                    }
                }
            }
        }

        public void onImageDispose()
        {
            lock (this)
            {
                System.Collections.IEnumerator iter;
                if (m_images is CMLinkedHashtable)
                {
                    iter = ((CMLinkedHashtable) m_images).keys();
                }
                else
                {
                    iter = m_images.Keys.GetEnumerator();
                }
                while (iter.MoveNext())
                {
                    VMPoint key = (VMPoint) iter.Current;
                    IVMImage image = (IVMImage) m_images[key];
                    if (image != null)
                    {
                        image.onImageDispose();
                    }
                }
                // The tile map is emptied, so get_Renamed returns null afterwards.
                m_images.Clear();

                iter = BlankImageCache.Keys.GetEnumerator();
                while (iter.MoveNext())
                {
                    VMPoint key = (VMPoint) iter.Current;
                    IVMImage image = (IVMImage) BlankImageCache[key];
                    if (image != null)
                        image.onImageDispose();
                }
                BlankImageCache.Clear();
            }
        }

        virtual protected internal IVMImage get_Renamed(int x, int y)
        {
            lock (this)
            {
                return (IVMImage) m_images[new VMPoint(x, y)];
            }
        }

        /// <summary>
        /// The tile position must already exist, which init sets up. A null image is ignored; any
        /// other image replaces the tile and the old one is disposed.
        /// </summary>
        public void set_Renamed(int tileX, int tileY, IVMImage image)
        {
            lock (this)
            {
                // fetch the previously stored image for disposal
                IVMImage prevImage = (IVMImage) m_images[new VMPoint(tileX, tileY)];
                if (prevImage == null)
                {
                    throw new System.ArgumentException("Tile doesn't exist at (" + tileX + ", " + tileY + ")");
                }
                if (image != null)
                {
                    if (m_images is CMLinkedHashtable)
                    {
                        ((CMLinkedHashtable) m_images).put(new VMPoint(tileX, tileY), image);
                    }
                    else
                    {
                        m_images[new VMPoint(tileX, tileY)] = image;
                    }
                    // The replaced tile may be a shared blank image, which is then disposed while
                    // other tiles still refer to it.
                    prevImage.onImageDispose();
                }
            }
        }

        // IVMSerializable support
        // These routines assume you have previously created a blank image with the right dimensions
        // If you are doing so with a subclass, you should probably use the public constructor
        // rather than relying on this.
        public void onSerializableSave(BinaryWriter out_Renamed)
        {
            // The FORMAT byte is written first, but onSerializableLoad starts by reading the
            // width, so the reader has to consume that byte before calling it.
            lock (m_images.SyncRoot)
            {
                out_Renamed.Write(CMCompositeImage.FORMAT);
                out_Renamed.Write(onImageGetSize().x);
                out_Renamed.Write(onImageGetSize().y);
                out_Renamed.Write(m_tileSize);

                // Tiles are written column by column, and the load loop must read them in the same
                // order.
                for (int x = 0; x < NumColumns; x++)
                {
                    for (int y = 0; y < NumRows; y++)
                    {
                        IVMImage image = get_Renamed(x, y);
                        image.onSerializableSave(out_Renamed);
                    }
                }
            }
        }

        public void onSerializableLoad(BinaryReader in_Renamed)
        {
            lock (this)
            {
                int width = in_Renamed.ReadInt32();
                int height = in_Renamed.ReadInt32();
                int tileSize = in_Renamed.ReadInt32();

                // Rebuilds the grid with blank tiles, which set_Renamed then replaces because it
                // needs an existing tile.
                init(width, height, tileSize);

                for (int x = 0; x < NumColumns; x++)
                {
                    for (int y = 0; y < NumRows; y++)
                    {
                        IVMImage image = (IVMImage) m_imageFactory.create(in_Renamed);
                        set_Renamed(x, y, image);
                    }
                }
            }
        }
    }
}
