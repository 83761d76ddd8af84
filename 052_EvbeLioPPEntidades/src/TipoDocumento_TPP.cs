/*
 * Code-table entity pairing a decimal primary key, marked by [Key], with its text description.
 */
using System.ComponentModel.DataAnnotations;
using EvbeLio.PP;


/*INICIO METADADOS*/
namespace EvbeLio.PP.Entidades

{
    public class TipoDocumento_TPP
    {
        [Key]
        public decimal CODTIPODOCUMENTO { get; set; }
        public string TIPODOCUMENTO { get; set; }

    }

}

/*FIN METADADOS*/
