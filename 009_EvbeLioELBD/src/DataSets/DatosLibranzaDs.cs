using System;
using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de DatosLibranzaBD, en su forma más simple: la tabla DatosLibranza con las
    /// columnas que lee su consulta de Empleado_TPP.
    /// </summary>
    public class DatosLibranzaDs : DataSet
    {
        public DatosLibranzaDs()
        {
            DataSetName = "DatosLibranzaDs";
            Tables.Add(new DatosLibranzaDataTable());
        }

        public class DatosLibranzaDataTable : DataTable
        {
            public DatosLibranzaDataTable() : base("DatosLibranza")
            {
                Columns.Add("CodEmpleado", typeof(decimal));
                Columns.Add("Email", typeof(string));
                Columns.Add("Movil", typeof(string));
                Columns.Add("HabilitadoParaLibranza", typeof(string));
                Columns.Add("FechaAutorizacionLibranza", typeof(DateTime));
            }
        }
    }
}
