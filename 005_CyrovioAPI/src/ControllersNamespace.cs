// Temporary: declares the namespace of src/Controllers/MRPDocumentController.cs, which
// BaseController imports, until that file joins the build with the Procurement module; then this
// file is deleted.
namespace Cyrovio.Api.Controllers
{
}
