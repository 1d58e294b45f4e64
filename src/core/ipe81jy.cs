using System;

namespace nsoftware.core {

  // Used to keep track of the current running FTP command and the last expected response.
  internal class ipe81jy : ipe81a
  {
    public ipe81jy() : this("", "")
    {
    }

    private String command = "";
    private String response = "";

    public ipe81jy(String Command, String Response)
    {
      command = Command;
      response = Response;
    }

    // Set the command.
    public void a(String Command)
    {
      command = Command;
    }

    // Returns the command.
    public String b()
    {
      return command;
    }

    // Set the expected response.
    public void c(String Response)
    {
      response = Response;
    }

    // Return the expected response.
    public String a()
    {
      return response;
    }

    // Add a possible response to the end of the list of possible responses.
    public void d(String extrachar)
    {
      if (response.Length > 0)
        response += " ";

      response += extrachar;
    }

    // Return whether Command equals a specified value.
    public bool b(String Command)
    {
      return ipe81bl.c(Command, this.command);
    }

  }//end of class
}
