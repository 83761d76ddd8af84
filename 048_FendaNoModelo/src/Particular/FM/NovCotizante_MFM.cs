/*
 * Summary row for a contributor novelty. It holds location codes, the document and employee text,
 * the novelty code and name, the start date, an optional day count, and optional administrative
 * act data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.FM
{
    public class NovCotizante_MFM
    {
        //###################  PK  #########################//
        public decimal SECUENCIA { get; set; }
        /// <summary>
        /// ENTIDAD is a string; the other key field, SECUENCIA, is a decimal.
        /// </summary>
        public string ENTIDAD { get; set; }
        //###################################################//

        public decimal CODDEPARTAMENTO { get; set; }

        public decimal CODCIUDAD { get; set; }

        public string NUMDOCUMENTO { get; set; }

        public string EMPLEADO { get; set; }

        public decimal CODNOVEDAD { get; set; }
        public string NOVEDAD { get; set; }

        /// <summary>
        /// FECHAINI is non-nullable, so it reads DateTime.MinValue when it is never set.
        /// </summary>
        public DateTime FECHAINI { get; set; }

        /// <summary>
        /// NUMERODIAS may be null when the novelty has no day count.
        /// </summary>
        public decimal? NUMERODIAS { get; set; }

        // Campo relacionado con vinculación
        public DateTime? ACTOADMINISTRATIVOFECHA { get; set; } = null;

        // Campo relacionado con vinculación
        public string ACTOADMINISTRATIVONUMERO { get; set; } = null;
    }
}
