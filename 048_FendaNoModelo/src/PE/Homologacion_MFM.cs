/*
 * Maps four lower- or camel-case properties to upper-case column names through [Column], so the
 * property names and the mapped column names differ.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.PE
{
    public class Homologacion_MFM
    {
        [Column("IDHOMO")]
        public decimal idhomo { get; set; }
        [Column("ENTIDAD")]
        public decimal entidad { get; set; }
        [Column("CODTIPONOV")]
        public decimal codTipoNov { get; set; }
        [Column("DESCTIPONOV")]
        public string descTipoNov { get; set; }


    }
}
