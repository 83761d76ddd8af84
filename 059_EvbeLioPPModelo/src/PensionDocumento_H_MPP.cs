/*
 * History copy of a pension document. It repeats most columns of PensionDocumento_MPP under its
 * own key, CODPENSIONDOCUMENTO_H, and keeps CODPENSIONDOCUMENTO to point back at the current
 * record. Besides the file data and the assignee, it holds per-type details such as study, health
 * entity, disability, diagnosis and residence, all nullable or strings.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class PensionDocumento_H_MPP
    {
        public decimal CODPENSIONDOCUMENTO_H { get; set; }
        public decimal CODPENSIONDOCUMENTO { get; set; }
        public decimal CODPENSIONTIPODOCUMENTO { get; set; }
        public decimal NUMVINCULACION { get; set; }
        public string USUARIOASIGNADO { get; set; }
        public string NOMBRE { get; set; }
        public string NOMBREORIGINAL { get; set; }
        public string RUTA { get; set; }
        public decimal CODPENSIONDOCUMENTOESTADO { get; set; }
        /// <summary>
        /// Nullable dates, so a history row may carry no last-load date and no next-update date.
        /// </summary>
        public DateTime? FECHAULTIMACARGA { get; set; }
        public DateTime? FECHAPROXIMAACTUALIZACION { get; set; }
        public DateTime? FECHAINI { get; set; }
        public DateTime? FECHAFIN { get; set; }
        public decimal? CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public DateTime? FECHA { get; set; }
        public string ESTABLECIMIENTO { get; set; }
        public string CARRERA { get; set; }
        public decimal? NOSEMESTRE { get; set; }
        public decimal? INTENSIDADHORARIA { get; set; }
        public decimal? CODENTIDADSALUDPENSIONADO { get; set; }
        public decimal? PORCENTAJEINVALIDEZ { get; set; }
        public decimal? CODDIAGNOSTICOPENSIONADO { get; set; }
        public string RESIDENCIA { get; set; }
        public DateTime? FECHAVALORACION { get; set; }
        // Column of PENSIONDOCUMENTO_H_TPP that PensionDocumentoPrc copies into the history.
        public DateTime? FECHAESTRUCTURACION { get; set; }
        public string ORIGENCARGA { get; set; }
        public string USUARIOCARGA { get; set; }
    }
}
