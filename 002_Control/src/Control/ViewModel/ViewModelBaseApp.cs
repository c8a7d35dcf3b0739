using System;
using CommonCS;
using Newtonsoft.Json;

namespace Control.ViewModel
{
    /// <summary>
    /// Base of the client's view models: property-change notification, the server they belong to (the one they were
    /// made for, else the selected one) and the translated texts.
    /// </summary>
    public class ViewModelBaseApp : ViewModelBaseNotifyAll
    {
        private readonly Server server;

        public ViewModelBaseApp()
        {
        }

        public ViewModelBaseApp(Server server)
        {
            this.server = server;
        }

        [JsonIgnore]
        public Server Server => server ?? App.VM?.Server;

        [JsonIgnore]
        public PELVEBEXText transtext => MainWindowVM._transtext;
    }

    /// <summary>Marks a property whose value shows in the units chosen, so that it is refreshed when they change.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ShouldRefreshOnUnitsChange : Attribute
    {
    }
}
