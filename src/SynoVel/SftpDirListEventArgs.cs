namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of the Sftp OnDirList event
    /// </summary>
    public class SftpDirListEventArgs : System.EventArgs
    {
        internal string _DirEntry;
        internal string _FileName;
        internal bool _IsDir;
        internal long _FileSize;
        internal string _FileTime;
  
        /// <summary>Entry as returned by the server (the long name of the listing).</summary>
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
      
        /// <summary>Whether the entry is a directory.</summary>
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
      
        /// <summary>The modification time of the file.</summary>
        public string FileTime {
            get {
                return _FileTime;
            } 
        }
      
    }  // end SftpDirListEventArgs
}
