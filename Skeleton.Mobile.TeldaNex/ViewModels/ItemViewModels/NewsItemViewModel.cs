using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.TeldaNex.Backend.Models;
using System;

namespace Skeleton.Mobile.TeldaNex.ViewModels.ItemViewModels
{
    /// <summary>
    /// ViewModel pro zprávu jedné položky v seznamu.
    /// </summary>
    internal class NewsItemViewModel : ViewModel
    {
        private byte[] photo;
        private readonly News model;

        /// <summary>
        /// Konstruktor inicializuje NewsItemViewModel s jedním parametrem.
        /// </summary>
        /// <param name="model">Instance modelu News</param>
        public NewsItemViewModel(News model)
        {
            this.model = model;
        }

        /// <summary>
        /// Indentifikační číslo news.
        /// </summary>
        public int Id => model.Id;

        /// <summary>
        /// Nadpis zprávy.
        /// </summary>
        public string Title => model.Title;

        /// <summary>
        /// Datum zprávy.
        /// </summary>
        public DateTime? Date => model.Date;

        /// <summary>
        /// Text zprávy.
        /// </summary>
        public string Perex => model.Perex;

        /// <summary>
        /// Id dokumentu.
        /// </summary>
        public int? DocumentId => model.DocumentId;

        /// <summary>
        /// Hash dokumentu.
        /// </summary>
        public string DocumentHash => model.DocumentHash;

        /// <summary>
        /// Id CustomPage.
        /// </summary>
        public int CustomPageId => model.CustomPageId;

        /// <summary>
        /// Fotka.
        /// </summary>
        public byte[] Photo
        {
            get
            {
                return photo;
            }
            set
            {
                photo = value;
                OnPropertyChanged(nameof(Photo));
            }
        }

        /// <summary>
        /// Vrátí informaci, zdali je tento objekt shodný s jiným objektem.
        /// </summary>
        /// <param name="obj">Instance News</param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            return  obj is NewsItemViewModel other
                && other.Id == Id && other.Title == Title && other.Date == Date
                && other.Perex == Perex && other.DocumentHash == DocumentHash; //neřeší se fotka
        }
    }
}
