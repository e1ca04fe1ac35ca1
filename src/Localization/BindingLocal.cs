/*
 * Provides a OneWay binding whose fallback text and null-target text come from the current
 * language, looked up by key. Every instance is recorded in a static list so that all of them can
 * be walked later.
 */
using System.Collections.Generic;
using System.Windows.Data;

namespace Note_Carrier.Localization
{
    public class BindingLocal : Binding
    {
        private static List<BindingLocal> locals = new List<BindingLocal>();
        private string _key;

        public string KeyName
        {
            get
            {
                return this._key;
            }
            set
            {
                this._key = value;

                // Setting the key resolves the text at once. With no language loaded, GetData
                // returns the key itself, so the key is what gets shown.
                string data = Localize.GetData(value);
                this.FallbackValue = data;
                this.TargetNullValue = data;
            }
        }

        public static void RefreshBindings()
        {
            foreach (var v in locals)
            {
                try
                {
                    Localize.GetData(v.KeyName);
                    lock (v)
                    {
                    }
                }
                catch (System.Exception)
                { }
            }
        }

        public BindingLocal()
        {
            this.BindingGroupName = "Localized";
            this.Mode = BindingMode.OneWay;
            BindingLocal.locals.Add(this);
        }
    }
}
