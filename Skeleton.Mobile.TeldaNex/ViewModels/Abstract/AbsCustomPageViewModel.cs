using System;
using System.Linq;
using System.Text.RegularExpressions;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Device;
using Skeleton.Mobile.Framework.Error.Log;

namespace Skeleton.Mobile.TeldaNex.ViewModels.Abstract
{
    /// <summary>
    /// Abstraktní ViewModel, díky kterému se zobrazuje CustomPage. 
    /// </summary>
    public class AbsCustomPageViewModel : CancellationViewModel
    {
        private CustomPageContent customPage;
        private int id;

        /// <summary>
        /// Konstruktor inicializuje CustomPageViewModel.
        /// </summary>
        /// <param name="id">CustomPage id</param>
        public AbsCustomPageViewModel(int id)
        {
            Id = id;
        }

        /// <summary>
        /// Obsah CustomPage.
        /// </summary>
        public CustomPageContent CustomPage
        {
            get
            {
                return customPage;
            }
            set
            {
                if (customPage != value)
                {
                    customPage = value;
                    OnPropertyChanged(nameof(CustomPage));
                }
            }
        }

        /// <summary>
        /// Id CustomPage.
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Funkce pro přeměnu obsahu z blockAddresses.txt na Regex objekt.
        /// </summary>
        /// <param name="links"></param>
        /// <returns></returns>
        protected Regex SkipUrlsRegex(string links)
        {
            // Rozdělení na URL adresy v jednotlivých řádcích
            string[] lines = links.Split(new string[] { "\n", "\r\n", "\r" }, StringSplitOptions.RemoveEmptyEntries);

            // Sestavení Regex výrazu
            string input = String.Join("|", lines.Select(x => "(" + x + ")"));

            // Pokus o vytvoření Regex objektu
            Regex skipUrlRegexTemp = null;
            try
            {
                skipUrlRegexTemp = new Regex(input);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.StartAddExceptionRecord(true, "Neplatný Regex v blockAddresses.txt.", ex);
            }

            return skipUrlRegexTemp;
        }
    }

    /// <summary>
    /// Třída reprezentuje obsah CustomPage.
    /// </summary>
    public class CustomPageContent
    {
        // Obsah stránky.
        public string Html { get; set; }

        // Základní URL adresa webu, ke které se dodávají další adresy zvlášť pro každou stránku.
        public string BaseUrl { get; set; }

        // Výraz z obsahu blockAddresses.txt přeměněný na Regex.
        public Regex SkipUrlsRegex { get; set; }

        public CustomPageContent()
        {
        }
    }
}
