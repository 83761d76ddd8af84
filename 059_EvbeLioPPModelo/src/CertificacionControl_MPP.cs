/*
 * Records an employee code, an entity code, decimal type and shift values, and a date for one
 * certification-control row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class CertificacionControl_MPP
    {
        public decimal CODEMPLEADO { get; set; }

        public decimal CODENTIDAD { get; set; }

        public decimal TIPO { get; set; }

        public decimal TURNO { get; set; }

        public DateTime FECHA { get; set; }
    }
}
