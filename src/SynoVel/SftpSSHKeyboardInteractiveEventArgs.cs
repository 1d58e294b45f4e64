namespace nsoftware.SynoVel {
    using System;

    /// <summary>
    ///   The event args class of the Sftp OnSSHKeyboardInteractive event
    /// </summary>
    public class SftpSSHKeyboardInteractiveEventArgs : System.EventArgs
    {
        internal string _Name;
        internal string _Instructions;
        internal string _Prompt;
        internal string _Response;
        internal bool _EchoResponse;
  
        /// <summary>The name of the request, as sent by the server.</summary>
        public string Name {
            get {
                return _Name;
            } 
        }
      
        /// <summary>Instructions from the server.</summary>
        public string Instructions {
            get {
                return _Instructions;
            } 
        }
      
        /// <summary>The prompt to answer.</summary>
        public string Prompt {
            get {
                return _Prompt;
            } 
        }
      
        /// <summary>The answer to the prompt, set by the handler.</summary>
        public string Response {
            get {
                return _Response;
            } 
            set {
                _Response = value;
            }
        }
      
        /// <summary>Whether the answer may be shown as it is typed.</summary>
        public bool EchoResponse {
            get {
                return _EchoResponse;
            } 
        }
      
    }  // end SftpSSHKeyboardInteractiveEventArgs
}
