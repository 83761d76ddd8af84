using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de InscripcionEquipoBD e InscripcionIncentivoBD, en su forma más simple: las tablas que
    /// se cargan por nombre. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class InscripcionEquipoFltDs : DataSet
    {
        public InscripcionEquipoFltDs()
        {
            DataSetName = "InscripcionEquipoFltDs";
            Tables.Add("ParticipanteG_TBS");
            Tables.Add("INSCRIBIRINCENTIVO_TBS");
            Tables.Add("Filtro");
        }
    }
}
