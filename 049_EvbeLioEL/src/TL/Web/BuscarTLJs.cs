using EVROLIN.HG.Web;

namespace EvbeLio.TL.Web
{
    /// <summary>Look-up pop-ups (Buscar.aspx) of the employee requests (Tramite/TramiteEL).</summary>
    public class BuscarTLJs
    {
        /// <summary>Diagnoses of an incapacity (DIAGNOSTICOTIPO_TCL).</summary>
        public static string BuscarDiagnosticoIl(string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("DIAGNOSTICOTIPO_TCL", "CODDIAGNOSTICOTIPO", "DIAGNOSTICOTIPO", "", ObjCodigo, ObjDescripcion);
        }

        /// <summary>Health entities (ENTIDADSALUD_TSS).</summary>
        public static string BuscarEntidadSalud(string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("ENTIDADSALUD_TSS", "CODENTIDADSALUD", "ENTIDADSALUD", "", ObjCodigo, ObjDescripcion);
        }

        /// <summary>Health funds (FONDOEMPRESA_TPP of the Administradora fund type, 1).</summary>
        public static string BuscarFondoSalud(string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("FONDOEMPRESA_TPP", "CODFONDO", "FONDO", "TIPOFONDO = 1", ObjCodigo, ObjDescripcion);
        }

        /// <summary>Banks (BANCO_TH).</summary>
        public static string BuscarBanco(string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("BANCO_TH", "CODBANCO", "BANCO", "", ObjCodigo, ObjDescripcion);
        }

        /// <summary>Funds (FONDOEMPRESA_TPP) under the caller's condition (the fund type).</summary>
        public static string BuscarFondoPorTipo(string ObjCodigo, string ObjDescripcion, string Condicion)
        {
            return BuscarJs.BuscarIl("FONDOEMPRESA_TPP", "CODFONDO", "FONDO", Condicion, ObjCodigo, ObjDescripcion);
        }
    }
}
