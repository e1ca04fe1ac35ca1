namespace Note_Carrier.Classes
{
    /// <summary>
    /// A combo box item: a shown name and its enum value.
    /// </summary>
    public class lbItem
    {
        public string Name { get; set; }
        public int Value { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
