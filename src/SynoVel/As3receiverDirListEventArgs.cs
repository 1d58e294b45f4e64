namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of which events are provided by instances of As3receiver
    /// </summary>
    public class As3receiverDirListEventArgs : System.EventArgs
    {
        /// <summary>
        /// Filled from one parsed directory listing line; DirEntry keeps the raw line, and the
        /// other fields come from it.
        /// </summary>
        internal string _DirEntry;
        internal string _FileName;
        internal bool _IsDir;
        internal long _FileSize;
        internal string _FileTime;
  
        /// <summary>Entry as returned by the directory listing.</summary>
        public string DirEntry {
            get {
                return _DirEntry;
            } 
        }
      
        /// <summary>Filename in the directory listing.</summary>
        public string FileName {
            get {
                return _FileName;
            } 
        }
      
        /// <summary>Whether the directory listing line is a directory.</summary>
        public bool IsDir {
            get {
                return _IsDir;
            } 
        }
      
        /// <summary>The size in bytes of the file.</summary>
        public long FileSize {
            get {
                return _FileSize;
            } 
        }
      
        /// <summary>The timestamp of the file.</summary>
        public string FileTime {
            get {
                return _FileTime;
            } 
        }
      
    }  // end As3receiverDirListEventArgs
}
