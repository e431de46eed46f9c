//------------------------------------------------------------------------------
// Client proxy of the distributor's central web service (ElitFirstService.asmx), with the
// methods that BayidenMerkezeVeriGonderimi calls. The URL comes from the setting
// LordeVel_DravidorWebService_ElitFirstService.
//------------------------------------------------------------------------------

namespace LordeVel.DravidorWebService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [WebServiceBinding(Name="ElitFirstServiceSoap", Namespace="http://tempuri.org/")]
    public partial class ElitFirstService : SoapHttpClientProtocol {

        /// <summary>
        /// The endpoint is copied from the application setting when the proxy is built, so a
        /// setting changed later does not move an instance that already exists. OtomService's
        /// constructor runs after this one and overwrites Url with its own setting, which is the
        /// only way the two proxies differ.
        /// </summary>
        public ElitFirstService() {
            this.Url = global::LordeVel.Properties.Settings.Default.LordeVel_DravidorWebService_ElitFirstService;
        }

        /// <summary>
        /// Every method in this class follows one pattern. The attribute fixes the SOAP action and
        /// the document-literal, wrapped message shape. The operation name passed to Invoke must
        /// match the method's own name, because the base class looks up the method's metadata by
        /// that name.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/PumpIslands", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int PumpIslands(string pompaId, string pompaKodu, string dealerId, string distributorId) {
            // The argument array is matched to the declared parameters by position, so its order
            // must follow the signature, and the parameter names become the XML element names.
            // Invoke throws a SoapException when the service answers with a fault, and results[0]
            // holds the operation's int return value.
            object[] results = this.Invoke("PumpIslands", new object[] {pompaId, pompaKodu, dealerId, distributorId});
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/InterfaceUnits", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int InterfaceUnits(string arabirimId, string arabirimAdresi, string arabirimTipi, string pompaId, string dealerId, string distributorId) {
            // Six strings go out in the signature's order: the unit's id, address and type, then
            // the pump id, then the dealer and distributor ids. Every operation in this class ends
            // with those same two ids.
            object[] results = this.Invoke("InterfaceUnits", new object[] {arabirimId, arabirimAdresi, arabirimTipi, pompaId, dealerId, distributorId});
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/FuelPumps", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int FuelPumps(string beyinId, string beyinNo, string arabirimId, string pompaNo, string dealerId, string distributorId) {
            // The argument order is the signature's: the id and number, the interface unit and
            // pump, then dealer and distributor.
            object[] results = this.Invoke("FuelPumps", new object[] {beyinId, beyinNo, arabirimId, pompaNo, dealerId, distributorId});
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/FuelTanks", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int FuelTanks(string id, string code, string name, decimal capacity, int yakitKodu, decimal height, decimal offset, string adress, string protocol, string dealerId, string distributorId) {
            // The decimals and the int are written as XML Schema numbers, so their text form does
            // not depend on the machine's culture. The eleven arguments must keep this order to
            // line up with the signature.
            object[] results = this.Invoke("FuelTanks", new object[] {id, code, name, capacity, yakitKodu, height, offset, adress, protocol, dealerId, distributorId});
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/FuelNozzles", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int FuelNozzles(string id, string number, string fuelId, string fuelPumpId, string fuelTankId, string dealerId, string distributorId) {
            // The nozzle is tied to its fuel, pump and tank by id, and those ids are passed as
            // strings.
            object[] results = this.Invoke("FuelNozzles", new object[] {id, number, fuelId, fuelPumpId, fuelTankId, dealerId, distributorId});
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/PumpSales", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int PumpSales(string id, System.DateTime date, int yakitKodu, string fuelNozzleId, string fuelTankId, decimal unitPrice, decimal amount, decimal total, string plate, int odemeTipi, int hareketTipi, string dealerId, string distributorId) {
            // The sale's date is sent as an xsd:dateTime built from the DateTime value. The
            // thirteen arguments must stay in this order to match the declared parameters.
            object[] results = this.Invoke("PumpSales", new object[] {id, date, yakitKodu, fuelNozzleId, fuelTankId, unitPrice, amount, total, plate, odemeTipi, hareketTipi, dealerId, distributorId});
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/TankMovements", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int TankMovements(string id, string tankId, System.DateTime date, int yakitKodu, decimal fuelAmount, int hareketTipi, decimal fuelLevel, decimal waterLevel, decimal waterAmount, decimal temperature, string dealerId, string distributorId) {
            // There are twelve arguments, and the date and the decimal readings are serialized as
            // XML Schema types, like in PumpSales.
            object[] results = this.Invoke("TankMovements", new object[] {id, tankId, date, yakitKodu, fuelAmount, hareketTipi, fuelLevel, waterLevel, waterAmount, temperature, dealerId, distributorId});
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/A5Tables", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int A5Tables(string id, System.DateTime date, int yakitKodu, decimal pumpPrice, string dealerId, string distributorId) {
            // The date, the fuel code and the pump price are sent for one id.
            object[] results = this.Invoke("A5Tables", new object[] {id, date, yakitKodu, pumpPrice, dealerId, distributorId});
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/DefinePassive", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int DefinePassive(int id, string value, string dealerId, string distributorId) {
            // The other operations take the record id as a string, but this one takes it as an
            // int.
            object[] results = this.Invoke("DefinePassive", new object[] {id, value, dealerId, distributorId});
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/ReloadTankMovements", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int ReloadTankMovements(string id, string dealerId, string distributorId) {
            // Only a record id goes with the dealer and distributor ids.
            object[] results = this.Invoke("ReloadTankMovements", new object[] {id, dealerId, distributorId});
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("http://tempuri.org/TabloCekFirmalar", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public System.Data.DataSet TabloCekFirmalar(string dealerId, string distributorId) {
            // This is the only operation whose answer is not an int. The response is deserialized
            // into a DataSet and returned as is.
            object[] results = this.Invoke("TabloCekFirmalar", new object[] {dealerId, distributorId});
            return ((System.Data.DataSet)(results[0]));
        }
    }
}
