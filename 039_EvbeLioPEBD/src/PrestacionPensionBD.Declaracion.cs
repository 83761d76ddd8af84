using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;

namespace EvbeLio.PE.BD
{
	public partial class PrestacionPensionBD : BaseBD
	{
	}
}
