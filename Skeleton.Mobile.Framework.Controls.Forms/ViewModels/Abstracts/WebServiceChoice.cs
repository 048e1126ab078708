/*
 * One web-service choice of a service page: the entries of a WebServiceConfiguration, the entry
 * picked in it (the stored one at first) and whether there is anything to choose. Save stores the
 * picked entry's ID as the configuration's selection.
 */
using System.Collections.Generic;
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService;
using Skeleton.Mobile.Framework.Data.WebRepositories.WebService.Models;

namespace Skeleton.Mobile.Framework.Controls.Forms.ViewModels.Abstracts
{
    public class WebServiceChoice
    {
        private readonly WebServiceConfiguration configuration;

        public WebServiceChoice(WebServiceConfiguration configuration)
        {
            this.configuration = configuration;
            Selected = configuration.SelectedWebService;
        }

        public List<WebServiceModel> List => configuration.WebServiceList;

        public WebServiceModel Selected { get; set; }

        public bool IsVisible => List.Count > 1;

        public void Save()
        {
            if (Selected != null)
            {
                configuration.SelectedWebServiceID = Selected.ID;
            }
        }
    }
}
