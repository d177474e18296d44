/*
 * Plain value type carrying a numeric Id, Code, Name and extra strings.
 */
namespace WebPos {
    public struct SearchRec {
        public uint Id;
        public string Code;
        public string Name;
        public string[] Extra;
    }
}
