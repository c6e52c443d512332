namespace DataType
{
    /// <summary>
    /// A language file: nb strings in text. The menus read text0, the dialogues Dial0, seven
    /// entries a dialogue.
    /// </summary>
    public class OText
    {
        public int nb;
        public string[] text;
    }
}
