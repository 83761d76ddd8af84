/*
 * Code-table entity of a code, its description and ESTADOPROCESO; no [Key] is declared, unlike the
 * other code tables.
 */
using System.ComponentModel.DataAnnotations;
using EvbeLio.PP;


/*INICIO METADADOS*/
namespace EvbeLio.PP.Entidades

{
    public class VinculacionEstado_TPP
    {
        public decimal CODVINCULACIONESTADO { get; set; }
        public string VINCULACIONESTADO { get; set; }
        public decimal ESTADOPROCESO { get; set; }

    }

}

/*FIN METADADOS*/
