using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado de DepuracionPlantaBD, en su forma más simple: DepuracionPlantaBD solo lo
    /// crea y lo libera.
    /// </summary>
    public class DepuracionProcesoDs : DataSet
    {
        public DepuracionProcesoDs()
        {
            DataSetName = "DepuracionProcesoDs";
        }
    }
}
