/*
 * A flat read model of one person record: decimal codes, split name parts next to combined name
 * fields, contact strings and optional dates. The combined fields NOMBRES, APELLIDOS,
 * NOMBRECOMPLETO and DOCUMENTOYNOMBRE have their own setters, so changing a name part never
 * updates them.
 */
using System;

namespace EvbeLio.FM.Modelo
{
    public class Afiliado_M
    {
        public decimal CODAFILIADO { get; set; }
        public decimal CODTIPODOCUMENTO { get; set; }
        public string NUMERODOCUMENTO { get; set; }
        public decimal CODTIPOAFILIADO { get; set; }
        /// <summary>
        /// Nullable, so a record may carry no CODAFILIADOREF; read HasValue before using Value, or
        /// an InvalidOperationException follows.
        /// </summary>
        public Nullable<decimal> CODAFILIADOREF { get; set; }
        /// <summary>
        /// A string rather than a bool, so the accepted values are decided by whatever fills the
        /// object, not by this type.
        /// </summary>
        public string ACTIVO { get; set; }
        public string NOMBRE1 { get; set; }
        public string NOMBRE2 { get; set; }
        public string APELLIDO1 { get; set; }
        public string APELLIDO2 { get; set; }
        public string NOMBRES { get; set; }
        public string APELLIDOS { get; set; }
        public string NOMBRECOMPLETO { get; set; }
        public string TIPOAFILIADO { get; set; }
        public string DIRECCION { get; set; }
        public string CELULAR { get; set; }
        public string TELEFONO { get; set; }
        public string PARENTESCO { get; set; }
        public Nullable<decimal> CODPARENTESCO { get; set; }
        public string GRUPOSANGUINEO { get; set; }
        public Nullable<System.DateTime> FECHANACIMIENTO { get; set; }
        public string EMAIL { get; set; }
        public Nullable<System.DateTime> FECHAAFILIACION { get; set; }
        public Nullable<System.DateTime> FECHADESAFILIACION { get; set; }
        public string TIPODOCUMENTO { get; set; }
        public string DOCUMENTOYNOMBRE { get; set; }
        public string ESPROTECCIONLABORAL { get; set; }
    }
}
