namespace nsoftware.core {
  // One element read by ipe81bv: its name and text.
  internal class ipe81hn {
    private string name;
    private string text;

    public ipe81hn(string name, string text) {
      this.name = name;
      this.text = text;
    }

    public string e() {
      return name;
    }

    public string c() {
      return text;
    }
  }
}
