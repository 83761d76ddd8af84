using System;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// DataSet tipado NominaElectronicaDs en su forma mas simple: tablas, columnas y filas tipadas.
    /// </summary>
    [Serializable]
    public partial class NominaElectronicaDs : DataSet
    {

        public NominaElectronicaDs()
        {
            this.DataSetName = "NominaElectronicaDs";
        }
    }
}
