/*
 * Holds the languages loaded from the XML files in the Languages folder, plus the one currently
 * selected, and resolves text keys against it. The static constructor loads the folder first and
 * only then selects by the name in Options.Language, because the name lookup needs a filled list.
 * When no language is selected, lookups return the key itself.
 */
namespace Note_Carrier.Localization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections;
    using System.IO;
    using Note_Carrier.Classes;

    /// <summary>
    /// Класс локализации форм
    /// </summary>
    public class Localize : IEnumerable<localizeObject>
    {
        public static List<localizeObject> languages = new List<localizeObject>();
        public static localizeObject CurrentLanguage;
        static Localize()
        {
            Localize.Load("Languages");
            Name = Options.Language;
        }

        public static string Name
        {
            get
            {
                if (CurrentLanguage == null)
                    return String.Empty;
                else
                    return CurrentLanguage.Name;
            }
            set
            {
                foreach (localizeObject lang in languages)
                {
                    if (lang.Name == value)
                    {
                        CurrentLanguage = lang;
                        return;
                    }
                }
                // An unknown name falls back to the language with ID 0. If no language has that
                // ID, CurrentLanguage keeps its previous value.
                SelectID = 0; // язык по умолчанию
            }
        }

        public static int SelectID
        {
            get
            {
                // Returns -1 when no language is selected.
                if (CurrentLanguage == null)
                    return -1;
                return CurrentLanguage.ID;
            }
            set
            {
                foreach (var l in languages)
                    if (l.ID == value)
                    {
                        CurrentLanguage = l;
                        break;
                    }
            }
        }

        /// <summary>
        ///  Загрузка всех языков из папки
        /// </summary>
        /// <param name="path"> папка </param>
        public static void Load(string path)
        {
            try
            {
                Localize.languages.Clear();
                string[] files = Directory.GetFiles(path, "*.xml");
                localizeObject lang;
                foreach (string file in files)
                {
                    lang = new localizeObject();
                    lang.Load(file);
                    Localize.languages.Add(lang);
                }

                // First throws when the folder holds no XML files, and the catch swallows it. The
                // list is already cleared by then, but CurrentLanguage keeps whatever it held
                // before.
                CurrentLanguage = Localize.languages.First();
            }
            catch { }
        }

        /// <summary>
        /// Every instance enumerates the same static list, so all instances see the same languages.
        /// </summary>
        public IEnumerator<localizeObject> GetEnumerator()
        {
            return Localize.languages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Localize.languages.GetEnumerator();
        }

        public static string GetData(string key)
        {
            return (CurrentLanguage == null) ? key : CurrentLanguage.GetContent(key);
        }
    }
}
