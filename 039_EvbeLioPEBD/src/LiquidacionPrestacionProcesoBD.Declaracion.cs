using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System.Data.Common;
using EvbeLio.FM.Modelo;

namespace EvbeLio.PE.BD
{
    public partial class LiquidacionPrestacionProcesoBD : BaseBD
    {
    }
}
