/*
 * Optional range of two entity values, each capped at 50 characters, plus a start and end date
 * sent as strings. The dd/MM/yyyy default is metadata only and does not fill either date.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace EvbeLio.PP.API
{
    public class ConsultasFltModel
    {
        [MaxLength(50)]
        public String EntidadInicial { get; set; }
        [MaxLength(50)]
        public String EntidadFinal { get; set; }
        [DefaultValue("dd/MM/yyyy")]
        public String FechaInicio { get; set; }
        [DefaultValue("dd/MM/yyyy")]
        public String FechaFin { get; set; }
    }
}
