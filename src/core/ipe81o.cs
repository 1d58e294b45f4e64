namespace nsoftware.core {
  // One attribute of an element read by ipe81bv: its name and value.
  internal class ipe81o {
    private string name;
    private string value;

    public ipe81o(string name, string value) {
      this.name = name;
      this.value = value;
    }

    public string c() {
      return name;
    }

    public string a() {
      return value;
    }
  }
}
