using System.Data;

namespace EvbeLio.BS.BD
{
    /// <summary>
    /// DataSet tipado de DefinirEquipoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class DefinirEquipoFltDs : DataSet
    {
        public DefinirEquipoFltDs()
        {
            DataSetName = "DefinirEquipoFltDs";
            Tables.Add("Filtro");
        }
    }
}
