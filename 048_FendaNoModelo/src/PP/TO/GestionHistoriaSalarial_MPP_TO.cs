/*
 * Records one action taken on a consolidated salary history. It holds the history key, reason,
 * entity, user, notes and a required date, plus an attached file's stored name, original name and
 * path.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PP.TO
{
    public class GestionHistoriaSalarial_MPP_TO
    {
        public decimal CODGESTIONHISTORIASALARIAL { get; set; }

        public decimal CODHISTORIASALCONSOLIDADA { get; set; }

        public decimal CODMOTIVOHISTORIASAL { get; set; }

        public decimal CODENTIDAD { get; set; }

        public string USUARIO { get; set; }

        public string OBSERVACIONES { get; set; }

        public DateTime FECHA { get; set; }

        public string NOMBREARCHIVO { get; set; }

        public string NOMBREARCHIVOORIGINAL { get; set; }

        public string RUTA { get; set; }
    }
}
