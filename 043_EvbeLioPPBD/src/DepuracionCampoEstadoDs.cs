using System;
using System.Data;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// DataSet tipado de DepuracionPlantaBD.CampoEstado, en su forma más simple: la tabla DepuracionCampoEstado_TPP, que se llena desde su consulta.
    /// </summary>
    public class DepuracionCampoEstadoDs : DataSet
    {
        public DepuracionCampoEstadoDs()
        {
            DataSetName = "DepuracionCampoEstadoDs";
            Tables.Add(new DepuracionCampoEstado_TPPDataTable());
        }

        public class DepuracionCampoEstado_TPPDataTable : DataTable
        {
            public DepuracionCampoEstado_TPPDataTable() : base("DepuracionCampoEstado_TPP")
            {
            }
        }
    }
}
