//------------------------------------------------------------------------------
// Client proxy of the automation firm's web service (otomservice.asmx). It offers the same
// methods as the distributor's service, at the setting LordeVel_OtomService_OtomService.
//------------------------------------------------------------------------------

namespace LordeVel.OtomService {
    using System.Web.Services;

    [WebServiceBinding(Name="OtomServiceSoap", Namespace="http://tempuri.org/")]
    public partial class OtomService : global::LordeVel.DravidorWebService.ElitFirstService {

        public OtomService() {
            this.Url = global::LordeVel.Properties.Settings.Default.LordeVel_OtomService_OtomService;
        }
    }
}
