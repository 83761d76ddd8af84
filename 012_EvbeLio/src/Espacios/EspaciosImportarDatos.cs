// ImportarDatosFltUC (012) names these namespaces in using lines and uses none of their types; no part holds types in them.
// A namespace with no types exists only inside its own compilation, so they are declared here, in EvbeLio.Web, beside their user.
namespace EVROLIN.HG.BD.SP
{
}

namespace EVROLIN.HG.BD.Car
{
}
