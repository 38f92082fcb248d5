using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Threading.Tasks;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;

namespace Lantedor.QualaZo.Common.ConfigurationService
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [ServiceContract(Namespace = "http://www.vendor.example/QualaZo", ConfigurationName = "Lantedor.QualaZo.Common.ConfigurationService.ConfigurationService")]
    public interface ConfigurationService
    {
        [OperationContract(Action = "http://www.vendor.example/QualaZo/ConfigurationService/SayHello", ReplyAction = "http://www.vendor.example/QualaZo/ConfigurationService/SayHelloResponse")]
        Hello SayHello();

        [OperationContract(Action = "http://www.vendor.example/QualaZo/ConfigurationService/SayHello", ReplyAction = "http://www.vendor.example/QualaZo/ConfigurationService/SayHelloResponse")]
        Task<Hello> SayHelloAsync();

        [OperationContract(Action = "http://www.vendor.example/QualaZo/ConfigurationService/LoadExtension", ReplyAction = "http://www.vendor.example/QualaZo/ConfigurationService/LoadExtensionResponse")]
        bool LoadExtension(string name, string version);

        [OperationContract(Action = "http://www.vendor.example/QualaZo/ConfigurationService/LoadExtension", ReplyAction = "http://www.vendor.example/QualaZo/ConfigurationService/LoadExtensionResponse")]
        Task<bool> LoadExtensionAsync(string name, string version);
    }
}
