/*
 * Declares eight classes that implement IEscalamientoReferenciable, each wrapping the key of one
 * kind of record. A caller fills one with AsignarReferencias, passing the key parts in a fixed
 * order, then reads them back as an array with ObtenerReferencia or as text with
 * ObtenerReferenciaPrincipalTexto. ObtenerTipoReferencia returns a fixed label, and an initializer
 * presets TipoOrigen for each class. Single-key classes need at least one element and two-key
 * classes need two; extra elements are ignored, and an array that is too short raises
 * ArgumentException before any property is written.
 */
using System;

namespace EvbeLio.HG.Modelo
{
    public class ReferenciaVinculacion : IEscalamientoReferenciable
    {        
        public string CodVinculacion { get; set; }
        /// <summary>
        /// This is separate from the values AsignarReferencias stores, and ObtenerReferencia builds
        /// its array from CodVinculacion, not from this property.
        /// </summary>
        public string[] Referencias { get; set; }
        /// <summary>
        /// Takes element 0 as CodVinculacion, so {"15", "x"} sets it to "15" and ignores "x". A
        /// null array throws NullReferenceException when Length is read.
        /// </summary>
        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 1) throw new ArgumentException("La vinculacion necesita CodVinculacion");
            CodVinculacion = referencias[0];
        }
        /// <summary>
        /// Each call builds a new one-element array, so changing that array's contents does not
        /// change CodVinculacion.
        /// </summary>
        public string[] ObtenerReferencia()
        {
            return new[] { CodVinculacion};
        }
        public string ObtenerReferenciaPrincipalTexto()
        {
            // Returns the stored string itself, which is null if AsignarReferencias has not run.
            return CodVinculacion;
        }
        public string ObtenerTipoReferencia()
        {
            return "Número Vinculacion";
        }

        /// <summary>
        /// The initializer presets this, but it is settable, so a caller can overwrite it with
        /// another origin type.
        /// </summary>
        public EnumTipoOrigenEscalamiento TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento.Vinculacion;
    }

    public class ReferenciaVinculacionDet : IEscalamientoReferenciable
    {       
        public string CodVinculacionDet { get; set; }
        public string CodVinculacion { get; set; }
        public string[] Referencias { get; set; }
        /// <summary>
        /// Order matters here: element 0 goes to CodVinculacion and element 1 to CodVinculacionDet,
        /// the reverse of the order the properties are declared in. {"7", "3"} gives CodVinculacion
        /// "7" and CodVinculacionDet "3".
        /// </summary>
        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length<2) throw new ArgumentException("La vinculacion necesita el código detalle vinculacion y el código de vinculacion");
            CodVinculacion = referencias[0];
            CodVinculacionDet = referencias[1];
        }
        /// <summary>
        /// Returns the pair in the order AsignarReferencias reads it, so passing this array back to
        /// AsignarReferencias restores both values.
        /// </summary>
        public string[] ObtenerReferencia()
        {
            return new[] { CodVinculacion, CodVinculacionDet };
        }
        /// <summary>
        /// Joins the two parts with a comma and a space, so "7" and "3" give "7, 3". A null part
        /// interpolates as an empty string, giving "7, ".
        /// </summary>
        public string ObtenerReferenciaPrincipalTexto()
        {           
            return $"{CodVinculacion}, {CodVinculacionDet}";
        }
        public string ObtenerTipoReferencia()
        {
            return "Número Vinculación, Número Vinculación Det:";
        }

        public EnumTipoOrigenEscalamiento TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento.VinculacionDet;
    }

    /// <summary>
    /// Follows the same single-key pattern as ReferenciaVinculacion and stores element 0 as
    /// CodCertificacion.
    /// </summary>
    public class ReferenciaCertificacion : IEscalamientoReferenciable
    {
        public string CodCertificacion { get; set; }
        public string[] Referencias { get; set; }
        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 1) throw new ArgumentException("La certificacion necesita CodCertificacion");
            CodCertificacion = referencias[0];            
        }
        public string[] ObtenerReferencia()
        {
            return new[] { CodCertificacion };
        }
        public string ObtenerReferenciaPrincipalTexto()
        {
            return CodCertificacion;
        }
        public string ObtenerTipoReferencia()
        {            
            return "Número Certificación";
        }

        public EnumTipoOrigenEscalamiento TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento.Certificacion;

    }

    /// <summary>
    /// Reads the single key from element 0 into CodEmpleado and keeps it as a string, so no numeric
    /// check is made on it.
    /// </summary>
    public class ReferenciaDatosBasicos : IEscalamientoReferenciable
    {
        public string CodEmpleado { get; set; }
        public string[] Referencias { get; set; }
        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 1) throw new ArgumentException("La prestacion necesita CodEmpleado");
            CodEmpleado = referencias[0];           
        }
        public string[] ObtenerReferencia()
        {
            return new[] { CodEmpleado };
        }
        public string ObtenerReferenciaPrincipalTexto()
        {
            return CodEmpleado;
        }
        public string ObtenerTipoReferencia()
        {           
            return "Código Empleado";
        }
        public EnumTipoOrigenEscalamiento TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento.Empleado;
    }

    /// <summary>
    /// Single key, with element 0 becoming CodPrestacion.
    /// </summary>
    public class ReferenciaPrestacion : IEscalamientoReferenciable
    {
        public string CodPrestacion { get; set; }
        public string[] Referencias { get; set; }
        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 1) throw new ArgumentException("La prestacion necesita CodPrestacion");
            CodPrestacion = referencias[0];
        }
        public string[] ObtenerReferencia()
        {
            return new[] { CodPrestacion };
        }
        public string ObtenerReferenciaPrincipalTexto()
        {
            return CodPrestacion;
        }
        public string ObtenerTipoReferencia()
        {
            return "Código Prestación";
        }

        public EnumTipoOrigenEscalamiento TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento.Prestacion;
    }

    public class ReferenciaAusencia : IEscalamientoReferenciable
    {
        public string CodEmpleado { get; set; }
        public string CodSecuencia { get; set; }
        public string[] Referencias { get; set; }

       /// <summary>
       /// Element 0 becomes CodEmpleado and element 1 becomes CodSecuencia, so {"100", "2"} gives
       /// the display text "100, 2" and the array {"100", "2"}.
       /// </summary>
       public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 2) throw new ArgumentException("La ausencia necesita Codigo de vinculacion y el número de secuencia");
            CodEmpleado = referencias[0];
            CodSecuencia = referencias[1];
        }
        public string[] ObtenerReferencia()
        {
            return new[] { CodEmpleado,CodSecuencia };
        }
        public string ObtenerReferenciaPrincipalTexto()
        {
            return $"{CodEmpleado}, {CodSecuencia}";
        }
        public string ObtenerTipoReferencia()
        {
            return "Código Empleado, Código Secuencia Ausencia";
        }
        public EnumTipoOrigenEscalamiento TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento.Ausencia;
    }

    /// <summary>
    /// Single key, with element 0 becoming CodConciliacion.
    /// </summary>
    public class ReferenciaConciliacion : IEscalamientoReferenciable
    {
        public string CodConciliacion { get; set; }
        public string[] Referencias { get; set; }
        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 1) throw new ArgumentException("La prestacion necesita CodConciliacion");
            CodConciliacion = referencias[0];
        }
        public string[] ObtenerReferencia()
        {
            return new[] { CodConciliacion };
        }
        public string ObtenerReferenciaPrincipalTexto()
        {
            return CodConciliacion;
        }
        public string ObtenerTipoReferencia()
        {
            return "Código Conciliación";
        }

        public EnumTipoOrigenEscalamiento TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento.Conciliacion;
    }

    /// <summary>
    /// Single key, with element 0 becoming CodFallos.
    /// </summary>
    public class ReferenciaFallos : IEscalamientoReferenciable
    {
        public string CodFallos { get; set; }
        public string[] Referencias { get; set; }

        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 1) throw new ArgumentException("La prestacion necesita CodFallo");
            CodFallos = referencias[0];
        }
        public string[] ObtenerReferencia()
        {
            return new[] { CodFallos };
        }
        public string ObtenerReferenciaPrincipalTexto()
        {
            return CodFallos;
        }
        public string ObtenerTipoReferencia()
        {
            return "Código Fallo";
        }
        public EnumTipoOrigenEscalamiento TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento.Fallo;
    }

}
