using System;
using System.Data;

namespace EvbeLio.SS.BD
{
    /// <summary>
    /// DataSet tipado ParticipanteProgramaSaludFltDs de ParticipanteProgramaSaludBD, en su forma más simple: las tablas que se cargan por nombre.
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class ParticipanteProgramaSaludFltDs : DataSet
    {
        public ParticipanteProgramaSaludFltDs()
        {
            this.DataSetName = "ParticipanteProgramaSaludFltDs";
            this.Tables.Add("Filtro");
        }
    }
}
