/*
 * Entity keyed by CODVINCULACIONNOVEDAD, with a description and three optional decimals; its key
 * name matches the required CODVINCULACIONNOVEDAD of VinculacionDetalle_TPP.
 */
using System.ComponentModel.DataAnnotations;
using EvbeLio.PP;


/*INICIO METADADOS*/
namespace EvbeLio.PP.Entidades

{
    public class VinculacionNovedad_TPP
    {
        [Key]
        public decimal CODVINCULACIONNOVEDAD { get; set; }
        public string VINCULACIONNOVEDAD { get; set; }
        public decimal? VINCULACIONNOVEDADTIPO { get; set; }
        public decimal? OPCIONES { get; set; }
        public decimal? CODVINCULACIONNOVEDADESTANDAR { get; set; }

    }

}

/*FIN METADADOS*/
