/*
 * Holds a tutela assignment row: tramite and assignment codes, two user names and a non-nullable
 * FECHA that reads as DateTime.MinValue when unset.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    public class TutelaAsignacionDet_MPE
    {
        public decimal CODTRAMITE { get; set; }
        public decimal CODTUTELAASIGNACION { get; set; }
        public string USUARIO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIOASIGNA { get; set; }
    }
}
