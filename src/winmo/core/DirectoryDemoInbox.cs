/*
 * Serves renders from a local directory as a demo inbox source. The constructor loads every *.db
 * file and then every *.dbz file (decompressed through ZInputStream) into a list of items. Each
 * item pairs a VMRender opened from a VMMemDatabase with Render metadata that records its source
 * path. Lookups by render ID scan that list, and getRender rereads the recorded file into the
 * existing VMRender. Static helpers read demo.prop from the same directory, and the sync, refresh,
 * delete, listener and lease members do nothing or return fixed values.
 */
using System;
using System.Collections;

using System.IO;
using com.prirevia.mobile.common;
using com.prirevia.mobile.model.data;
using com.prirevia.mobile.task;
using com.prirevia.mobile.inbox;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.jzlib;

namespace com.prirevia.mobile.winmo.core
{
    class DirectoryDemoInbox : IInboxSource
    {
        /// <summary>
        /// Loads one file and appends one item. Any failure is logged and the file is skipped, so
        /// one bad file does not stop the constructor's scan.
        /// </summary>
        void _readFile(ArrayList items, String filename, bool compressed)
        {
            int renderID;
            try
            {
                // The render ID is the file name without its extension, so "1042.dbz" gives 1042.
                // A non-numeric name such as "sample.db" logs a warning and falls back to 0.
                renderID = int.Parse( Path.GetFileNameWithoutExtension(filename) );
            }
            catch( Exception e )
            {
                VM.log( this.GetType(), VM.WARN, "failed to parse render ID from '"+filename+"'", e );
                renderID = 0;
            }
            
            try
            {
                using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    Stream realStream = stream;
                    if (compressed)
                    {
                        realStream = new ZInputStream( stream );
                    }

                    VMMemDatabase memDB = VMMemDatabase.fromInputStream(realStream);

                    Item item = new Item();
                    item.renderObject = new VMRender();
                    item.renderObject.openRender(renderID, memDB);
                    item.renderMeta = Render.fromRenderObject(item.renderObject);
                    // The path is kept so that getRender can reopen the same file later and pick
                    // decompression by its extension.
                    item.renderMeta.sourcePath = filename;

                    items.Add( item );
                }
            }
            catch( Exception e )
            {
                VM.log( this.GetType(), VM.ERROR, "failed to load: "+filename, e );
            }
        }

        public DirectoryDemoInbox( string directory )
        {
            items = new ArrayList();
            // Plain .db files are added before .dbz files, which fixes the order listRenders
            // returns. Nothing here catches exceptions from Directory.GetFiles, so a missing
            // directory throws out of the constructor.
            foreach( string filename in Directory.GetFiles(directory, "*.db") )
            {
                _readFile( items, filename, false );
            }
            foreach( string filename in Directory.GetFiles(directory, "*.dbz") )
            {
                _readFile( items, filename, true );
            }

            // Offline mode is forced only when at least one file loaded successfully.
            if( items.Count > 0 )
                WINMOSystem.Instance.forceOfflineMode();        // DemoMode: setup WINMOSystem to work in OFFLINE mode to prevent it from popping-up the login dialog
        }

        /// <summary>extracts DemoInboxName from demo.prop</summary>
        public static String getDemoInboxName( String directory )
        {
            try 
            {
                // The path is built with a backslash separator. Any exception, including a missing
                // demo.prop, is swallowed and the method returns null at the end.
                using( FileStream stream = new FileStream( directory + "\\demo.prop", FileMode.Open, FileAccess.Read ) )
                {
                    return StreamHelper.getProperty( stream, "DemoInboxName" );
                }
            }
            catch( Exception )
            {
            }

            return null;
        }
        
        /// <summary>extracts contents of demo.prop into the options object, overriding options values</summary>
        public static void loadDemoInboxOptionFromFile( String directory , VMOptions options )
        {
            try 
            {
                using( FileStream stream = new FileStream( directory + "\\demo.prop", FileMode.Open, FileAccess.Read ) )
                {
                    // Exceptions are swallowed, so a missing demo.prop leaves the options object
                    // as it was.
                    StreamHelper.loadOptionFromStream( stream, options );
                }
            }
            catch( Exception ) 
            {
            }
        }

        public string SyncMethod
        {
            get
            {
                // A directory inbox has nothing to synchronise with.
                return CMSessionCookie_Fields.SYNC_METHOD_NONE;
            }
        }

        public void refresh( ITaskMonitor waitDialogUI )
        {
        }

        public int[] listRenders()
        {
            // IDs come back in the same order as items. If several files fell back to ID 0, this
            // array holds duplicate zeros.
            int[] renderIDs = new int[ items.Count ];
            for( int i = 0; i < items.Count; i++ )
            {
                Item item = (Item)items[i];
                renderIDs[i] = item.renderMeta.renderID;
            }

            return renderIDs;
        }

        public com.prirevia.mobile.model.data.Render getMetadata( int renderID )
        {
            Item item = findItem( renderID );
            if( item == null )
                return null;

            return item.renderMeta;
        }

        public VMRender getRender( int renderID, ITaskMonitor taskMonitor )
        {
            Item item = findItem( renderID );
            // Items without metadata are treated the same as unknown IDs.
            if( item == null || item.renderMeta == null )
            {
                throw new CMException( CMErrors.ERROR_RENDER_READ_FAILED, "can't find render ID "+renderID );
            }

            if (taskMonitor != null)
            {
                taskMonitor.setDescriptions("DOWNLOAD_REPORT_1", "DOWNLOADING_2", "DOWNLOADING_BUTTON");
            }

            // Cancellation is checked before and after the file read but cannot interrupt the read
            // itself.
            if (taskMonitor != null)
            {
                taskMonitor.throwIfCancelled();
            }

            using (FileStream stream = File.OpenRead(item.renderMeta.sourcePath))
            {
                Stream realStream = stream;
                // The extension test matches the constructor's choice of compressed or plain input
                // for the same file.
                if ( item.renderMeta.sourcePath.EndsWith( ".dbz" ) )
                {
                    realStream = new ZInputStream( realStream );            // compressed
                }

                VMMemDatabase memDB = VMMemDatabase.fromInputStream( realStream );
                // The item's existing VMRender is reopened, so callers holding it from earlier
                // calls see the reloaded render.
                item.renderObject.openRender( renderID, memDB );
                stream.Close();
            }

            if (taskMonitor != null)
            {
                taskMonitor.throwIfCancelled();
            }

            return item.renderObject;
        }

        public VMRender getRender( int renderID, int pageIndex, ITaskMonitor taskMonitor )
        {
            // The page index is ignored and the whole render is loaded.
            return getRender( renderID, taskMonitor );
        }

        public void deleteRenders( int[] renderIDs )
        {
        }

        public void setListener( Listener listener )
        {
        }

        public void dispose()
        {
        }

        public bool supportLeaseKey()
        {
            return false;
        }

        public void precacheZoomImages(int renderID)
        {
        }

        public virtual bool enforceLeases()
        {
            return false;
        }        

        /// <summary>
        /// This is a linear scan where the first match wins. With duplicate IDs, such as several
        /// files that fell back to 0, later items are never returned.
        /// </summary>
        private Item findItem( int renderID )
        {
            for( int i = 0; i < items.Count; i++ )
            {
                Item item = (Item)items[i];
                if( item.renderMeta != null && item.renderMeta.renderID == renderID )
                    return item;
            }

            return null;
        }

        ArrayList items;

        /// <summary>
        /// Holds one loaded file: its metadata, including the source path, and its opened render.
        /// </summary>
        class Item
        {
            public Render renderMeta;
            public VMRender renderObject;
        }
    }
}
