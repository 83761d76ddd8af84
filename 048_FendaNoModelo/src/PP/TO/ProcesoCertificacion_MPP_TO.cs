/*
 * Holds one recorded step of a certification: which certification and step, the step state, the
 * user and a required date, optional modification audit fields, and the certification state
 * recorded with it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class ProcesoCertificacion_MPP_TO
    {
        public decimal CODPROCESOCERTIFICACION { get; set; }

        public decimal CODCERTIFICACION { get; set; }

        public decimal CODPROCESOPASOCERT { get; set; }

        public decimal CODESTADOPASOCERT { get; set; }

        public DateTime FECHA { get; set; }

        public string USUARIO { get; set; }

        public DateTime? FECHAMODIFICACION { get; set; }

        public string USUARIOMODIFICACION { get; set; }

        public decimal CODESTADOCERTIFICACION { get; set; }
    }
}
