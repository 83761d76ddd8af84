/*
 * Implements IEscalamientoReferenciable_TO once per origin type, and any of these classes can fill
 * ReferenciaObjeto in EditarEscalamientoViewModel_TO. Each class starts TipoOrigen at a fixed enum
 * member. AsignarReferencias reads the keys from a string array by position, ObtenerReferencia
 * returns them in the same order, ObtenerReferenciaPrincipalTexto returns them as text joined with
 * ", " when there are two, and ObtenerTipoReferencia returns a fixed label. Two-key classes need
 * at least two entries and single-key classes need one. ModeloDatosBasicos_TO is a set of
 * per-field booleans that derives from the empty ModeloReferenciaAjustable_TO.
 */
using System;

namespace FendaNo.Modelo.HG.TO
{
    /// <summary>
    /// Single-key reference; TipoOrigen starts as Vinculacion but has a public setter, so it can
    /// later hold any other member.
    /// </summary>
    public class ReferenciaVinculacion_TO : IEscalamientoReferenciable_TO
    {
        public string CodVinculacion { get; set; }

        public string[] Referencias { get; set; }

        public EnumTipoOrigenEscalamiento_TO TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento_TO.Vinculacion;


        /// <summary>
        /// Takes referencias[0] and ignores extra entries. An empty array throws ArgumentException,
        /// and a null array throws NullReferenceException when Length is read.
        /// </summary>
        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 1) throw new ArgumentException("La vinculacion necesita CodVinculacion");
            CodVinculacion = referencias[0];
        }

        public string[] ObtenerReferencia()
        {
            // Builds a new one-element array on each call, so changing the returned array does not
            // change this object.
            return new string[] { CodVinculacion };
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            return  CodVinculacion;
        }

        public string ObtenerTipoReferencia()
        {
            return "Número Vinculacion";
        }
    }

    /// <summary>
    /// Two-key reference where order matters: index 0 is CodVinculacion and index 1 is
    /// CodVinculacionDet, both on input and on output.
    /// </summary>
    public class ReferenciaVinculacionDet_TO : IEscalamientoReferenciable_TO
    {
        public string CodVinculacionDet { get; set; }
        public string CodVinculacion { get; set; }


        public string[] Referencias { get; set; }

        public EnumTipoOrigenEscalamiento_TO TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento_TO.VinculacionDet;


        /// <summary>
        /// Example: {"10", "3"} sets CodVinculacion to "10" and CodVinculacionDet to "3". A
        /// one-element array throws before either field is set, so a failed call leaves both
        /// unchanged.
        /// </summary>
        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 2) throw new ArgumentException("La vinculacion necesita el código detalle vinculacion y el código de vinculacion");
            CodVinculacion = referencias[0];
            CodVinculacionDet = referencias[1];
        }

        public string[] ObtenerReferencia()
        {
            return new string[] { CodVinculacion, CodVinculacionDet };
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            // For the example above this returns "10, 3"; a null part concatenates as empty text,
            // giving for instance "10, ".
            return CodVinculacion + ", "+ CodVinculacionDet;
        }

        public string ObtenerTipoReferencia()
        {
            return "Número Vinculación, Número Vinculación Det:";
        }
    }



    /// <summary>
    /// Same single-key pattern as ReferenciaVinculacion_TO, keyed by CodCertificacion, with
    /// TipoOrigen starting as Certificacion.
    /// </summary>
    public class ReferenciaCertificacion_TO : IEscalamientoReferenciable_TO
    {
        public string CodCertificacion { get; set; }
        public string[] Referencias { get; set; }

        public EnumTipoOrigenEscalamiento_TO TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento_TO.Certificacion;


        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 1) throw new ArgumentException("La certificacion necesita CodCertificacion");
            CodCertificacion = referencias[0];
        }

        public string[] ObtenerReferencia()
        {
            return new string[] { CodCertificacion };
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            return CodCertificacion;
        }

        public string ObtenerTipoReferencia()
        {
            return "Número Certificació";
        }
    }


    /// <summary>
    /// Keyed by the employee code taken from referencias[0]; TipoOrigen starts as Empleado.
    /// </summary>
    public class ReferenciaDatosBasicos_TO : IEscalamientoReferenciable_TO
    {
        public string CodEmpleado { get; set; }
        public string[] Referencias { get; set; }

        public EnumTipoOrigenEscalamiento_TO TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento_TO.Empleado;


        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 1) throw new ArgumentException("La prestacion necesita CodEmpleado");
            CodEmpleado = referencias[0];
        }

        public string[] ObtenerReferencia()
        {
            return new string[] { CodEmpleado };
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            return CodEmpleado;
        }

        public string ObtenerTipoReferencia()
        {
            return "Código Empleado";
        }
    }

    /// <summary>
    /// Single key CodPrestacion, with the same length check and position rules as the other
    /// single-key classes.
    /// </summary>
    public class ReferenciaPrestacion_TO : IEscalamientoReferenciable_TO
    {
        public string CodPrestacion { get; set; }
        public string[] Referencias { get; set; }

        public EnumTipoOrigenEscalamiento_TO TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento_TO.Prestacion;


        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 1) throw new ArgumentException("La prestacion necesita CodPrestacion");
            CodPrestacion = referencias[0];
        }

        public string[] ObtenerReferencia()
        {
            return new string[] { CodPrestacion };
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            return CodPrestacion;
        }

        public string ObtenerTipoReferencia()
        {
            return "Código Prestación";
        }
    }


    /// <summary>
    /// Two keys in fixed order: index 0 becomes CodEmpleado and index 1 becomes CodSecuencia.
    /// ObtenerReferencia returns them in that order, so its array can be passed straight back to
    /// AsignarReferencias.
    /// </summary>
    public class ReferenciaAusencia_TO : IEscalamientoReferenciable_TO
    {
        public string CodEmpleado { get; set; }
        public string CodSecuencia { get; set; }
        public string[] Referencias { get; set; }
        public EnumTipoOrigenEscalamiento_TO TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento_TO.Ausencia;


        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 2) throw new ArgumentException("La ausencia necesita Codigo de vinculacion y el número de secuencia");
            CodEmpleado = referencias[0];
            CodSecuencia = referencias[1];
        }

        public string[] ObtenerReferencia()
        {
            return new string[] { CodEmpleado, CodSecuencia };
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            // Example: CodEmpleado "25" and CodSecuencia "2" display as "25, 2".
            return CodEmpleado + ", " + CodSecuencia;
        }

        public string ObtenerTipoReferencia()
        {
            return "Código Empleado, Código Secuencia Ausencia";
        }
    }

    /// <summary>
    /// Single key CodConciliacion, with TipoOrigen starting as Conciliacion.
    /// </summary>
    public class ReferenciaConciliacion_TO : IEscalamientoReferenciable_TO
    {
        public string CodConciliacion { get; set; }
        public string[] Referencias { get; set; }

        public EnumTipoOrigenEscalamiento_TO TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento_TO.Conciliacion;


        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 1) throw new ArgumentException("La prestacion necesita CodConciliacion");
            CodConciliacion = referencias[0];
        }

        public string[] ObtenerReferencia()
        {
            return new string[] { CodConciliacion };
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            return CodConciliacion;
        }

        public string ObtenerTipoReferencia()
        {
            return "Código Conciliación";
        }

    }


    /// <summary>
    /// The single key is stored in CodFallos, and TipoOrigen starts as the enum member Fallo.
    /// </summary>
    public class ReferenciaFallos_TO : IEscalamientoReferenciable_TO
    {
        public string CodFallos { get; set; }
        public string[] Referencias { get; set; }

        public EnumTipoOrigenEscalamiento_TO TipoOrigen { get; set; } = EnumTipoOrigenEscalamiento_TO.Fallo;

        public void AsignarReferencias(string[] referencias)
        {
            if (referencias.Length < 1) throw new ArgumentException("La prestacion necesita CodFallo");
            CodFallos = referencias[0];
        }

        public string[] ObtenerReferencia()
        {
            return new string[] { CodFallos }; 
        }

        public string ObtenerReferenciaPrincipalTexto()
        {
            return CodFallos;
        }

        public string ObtenerTipoReferencia()
        {
            return "Código Fallo";
        }
    }

    /// <summary>
    /// Empty base type; it only gives ModeloDatosBasicos_TO a common type to be handled through.
    /// </summary>
    public class ModeloReferenciaAjustable_TO
    {
    }

    /// <summary>
    /// One boolean per basic data field, all false by default, so a new instance marks no field.
    /// </summary>
    public class ModeloDatosBasicos_TO : ModeloReferenciaAjustable_TO 
    {
        public bool NOMBRE1 { get; set; } = false;
        public bool NOMBRE2 { get; set; } = false;
        public bool APELLIDO1 { get; set; } = false;
        public bool APELLIDO2 { get; set; } = false;
        public bool PROFESION { get; set; } = false;
        public bool DIRECCION { get; set; } = false;
        public bool TELEFONO { get; set; } = false;
        public bool SEXO { get; set; } = false;
        public bool LIBRETA { get; set; } = false;
        public bool DISTRITO { get; set; } = false;
        public bool ESTADOCIVIL { get; set; } = false;
        public bool NUMDOCUMENTO { get; set; } = false;
        public bool CIUDADNACIMIENTO { get; set; } = false;
        public bool LIBRETACLASE { get; set; } = false;
        public bool CIUDADRESIDENCIA { get; set; } = false;
        public bool GRUPOSANGUINEO { get; set; } = false;
        public bool CIUDADEXPEDICION { get; set; } = false;
    }
}
