using System;
using System.Data;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// DataSet tipado EvaluacionConcertacionDS de EvaluacionConcertacionBD, EvaluacionCompromisoLabBD, EvaluacionCompetenciaCompBD y EvaluacionConcertacionAjusteBD, en su forma mas simple: las tablas que se cargan por nombre;
    /// Motor.CargarDatos les pone las columnas de cada consulta.
    /// </summary>
    [Serializable]
    public partial class EvaluacionConcertacionDS : DataSet
    {
        public EvaluacionConcertacionDS()
        {
            this.DataSetName = "EvaluacionConcertacionDS";
            this.Tables.Add("EvaluacionConcertacion_TED");
            this.Tables.Add("EvaluacionCompromisoLab_TED");
            this.Tables.Add("EvaluacionCompetenciaComp_TED");
            this.Tables.Add("EVALUACIONCONCERTACIONFORMALIZACION_TED");
        }
    }
}
