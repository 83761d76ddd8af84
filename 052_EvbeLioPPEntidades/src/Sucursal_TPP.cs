using System.ComponentModel.DataAnnotations;
using EvbeLio.PP;


/*INICIO METADADOS*/
namespace EvbeLio.PP.Entidades

{
    public class Sucursal_TPP
    {
        /// <summary>
        /// CODSUCURSAL alone is the mapping key. VinculacionDetalle_TPP holds it as decimal?, so a
        /// null there matches no branch.
        /// </summary>
        [Key]
        public decimal CODSUCURSAL { get; set; }
        public string SUCURSAL { get; set; }
        public decimal CODEMPRESA { get; set; }
        public decimal CODCIUDAD { get; set; }
        public string DIRECCION { get; set; }
        public string TELEFONO { get; set; }
        public string FAX { get; set; }
        public string ZONAPOSTAL { get; set; }
        public string AA { get; set; }
        /// <summary>
        /// Responsible of the branch in the Sicof model of another version, read only by SicofSe through its own
        /// context (SicofContexto maps it); PPContext leaves it out, so its SQL is unchanged.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public string DIRECTOR { get; set; }

    }

}

/*FIN METADADOS*/
