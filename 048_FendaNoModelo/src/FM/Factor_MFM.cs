using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.FM
{
    public class Factor_MFM
    {
        /// <summary>
        /// Key is text, not decimal, unlike most codes in this namespace.
        /// </summary>
        public string CODFACTOR { get; set; }
        public string FACTOR { get; set; }
        public decimal CODFACTORTIPO { get; set; }
        public string APLICAPECESANTIAS { get; set; }
        public string APLICAINTCESANTIAS { get; set; }
        /// <summary>
        /// Row id given by the database; never written from here.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)]
        public System.Guid rowguid { get; set; }
    }
}
