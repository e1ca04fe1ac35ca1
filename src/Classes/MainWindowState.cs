/*
 * Views or actions the main window can switch to, including Close.
 */
namespace Note_Carrier.Classes
{
    public enum MainWindowState
    {               
        Events,         
        Basket,    
        Option,
        Support,
        Add,
        ToDay, 
        Day,
        Week,
        Month,
        Year,         
        Close
    }
}
