using System.Data;

namespace EvbeLio.EL.BD
{
    /// <summary>
    /// DataSet tipado de InscripcionEquipoBD e InscripcionIncentivoBD, en su forma más simple: las tablas que
    /// se cargan por nombre; INSCRIBIRINCENTIVO_TBS es la tabla tipada de InscripcionIncentivoDs. Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    public class InscripcionEquipoDs : DataSet
    {
        public InscripcionEquipoDs()
        {
            DataSetName = "InscripcionEquipoDs";
            Tables.Add("ParticipanteG_TBS");
            Tables.Add(new InscripcionIncentivoDs.InscribirIncentivo_TBSDataTable());
        }
    }
}
