// Temporary: declares namespaces that files in the build import but whose files are not in the
// build yet. Each declaration is deleted when the file that holds its types joins the build:
// Cyrovio.Api.Controllers with src/Controllers/MRPDocumentController.cs (Procurement),
// Cyrovio.API.Common.Models with src/Common/Models/IDCModel.cs (Idc),
// Cyrovio.Contract.BusinessLayer with the Contract module.
namespace Cyrovio.Api.Controllers
{
}

namespace Cyrovio.API.Common.Models
{
}

namespace Cyrovio.Contract.BusinessLayer
{
}
