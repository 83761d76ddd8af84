using System;

namespace EvbeLio.ED.Modelo
{
    /// <summary>
    /// Fila de RAMAJUDICIALCONFIGURACION_TED: una por cada pareja de clase y tipo de evaluacion; las listas son codigos separados por coma.
    /// </summary>
    public class RamaJudicialConfiguracion_MED
    {
        public decimal CODEVALUACIONCLASE { get; set; }
        public decimal CODEVALUACIONTIPO { get; set; }
        public decimal PERIODO { get; set; }
        public decimal MESCIERRE { get; set; }
        public decimal SEGUIMIENTOACTIVO { get; set; }
        public decimal TIEMPOSERVICIO { get; set; }
        public decimal CODEVALUACIONMOTIVO { get; set; }
        public string CODESQUEMALISTA { get; set; }
        public string CODNOMBRAMIENTOLISTA { get; set; }
        public string CARGOTIPOLISTA { get; set; }
        public string CODCARGOEMPRESALISTA { get; set; }
        public string CODNATURALEZALISTA { get; set; }
        public string CODNOMBRAMIENTOBASE { get; set; }
        public string CODNATURALEZABASE { get; set; }
    }
}
