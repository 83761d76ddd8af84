/*
 * Maps a benefit's representative row to columns of the same names. For a person it covers names,
 * document, kinship, professional card, phones, email and an ESAPODERADO flag. For a company it
 * covers person type, business name, address and city.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PE.Modelo
{
    public class PrestacionOTRepresenta_MPE
    {
        /// <summary>
        /// CODPRESTACION is the only non-nullable column and has no length cap; it ties the row to
        /// its benefit.
        /// </summary>
        [Column("CODPRESTACION")]
        public decimal CODPRESTACION { get; set; }

        /// <summary>
        /// StringLength caps are checked by DataAnnotations validation, e.g. a 51-character NOMBRE1
        /// fails validation rather than being cut to 50.
        /// </summary>
        [Column("NOMBRE1")]
        [StringLength(50)]
        public string NOMBRE1 { get; set; }

        [Column("NOMBRE2")]
        [StringLength(50)]
        public string NOMBRE2 { get; set; }

        [Column("APELLIDO1")]
        [StringLength(50)]
        public string APELLIDO1 { get; set; }

        [Column("APELLIDO2")]
        [StringLength(50)]
        public string APELLIDO2 { get; set; }

        /// <summary>
        /// The document number is text capped at 20 characters, so leading zeros and letters are
        /// kept.
        /// </summary>
        [Column("NUMDOCUMENTO")]
        [StringLength(20)]
        public string NUMDOCUMENTO { get; set; }

        /// <summary>
        /// The code columns are nullable decimals, so document type, kinship, person type and city
        /// may all be left null.
        /// </summary>
        [Column("CODTIPODOCUMENTO")]
        public decimal? CODTIPODOCUMENTO { get; set; }

        [Column("CODPARENTESCO")]
        public decimal? CODPARENTESCO { get; set; }

        [Column("NUMTARJETAPROFESIONAL")]
        [StringLength(30)]
        public string NUMTARJETAPROFESIONAL { get; set; }

        [Column("TELEFONO")]
        [StringLength(30)]
        public string TELEFONO { get; set; }

        [Column("MOVIL")]
        [StringLength(30)]
        public string MOVIL { get; set; }

        [Column("EMAIL")]
        [StringLength(100)]
        public string EMAIL { get; set; }

        /// <summary>
        /// ESAPODERADO allows one character only, so it holds a single-letter flag.
        /// </summary>
        [Column("ESAPODERADO")]
        [StringLength(1)]
        public string ESAPODERADO { get; set; }

        // Representante Empresa
        [Column("CODTIPOPERSONA")]
        public decimal? CODTIPOPERSONA { get; set; }

        /// <summary>
        /// The company fields sit on the same row as the person fields; a company representative
        /// fills these alongside or instead of the name columns.
        /// </summary>
        [Column("RAZONSOCIAL")]
        [StringLength(100)]
        public string RAZONSOCIAL { get; set; }

        [Column("DIRECCION")]
        [StringLength(250)]
        public string DIRECCION { get; set; }

        [Column("CODCIUDAD")]
        public decimal? CODCIUDAD { get; set; }
    }
}
