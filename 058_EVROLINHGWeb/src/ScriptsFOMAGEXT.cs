/*
 * Builds inline lookup calls like BuscarJs.BuscarIl, packing the same six semicolon-joined fields
 * through Encriptar.Encripta. Those calls target the client function BuscarFOMAGEXT defined in
 * BuscarJs.Buscar(), which opens BuscarFOMAGEXT.aspx instead of Buscar.aspx. The two wrappers fix
 * table and columns and pass an empty filter.
 */
using System;
using System.Text;
using System.Linq;
using EVROLIN.HG.Proceso;

namespace EVROLIN.HG.Web
{
    public class ScriptsFOMAGEXT
    {

        //Metodo generico
        public static string BuscarIl(string Tabla, string Codigo, string Descripcion, string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Condicion);
            sb.Replace("'", "\\'");//Cambiar las comillas por \'
            Condicion = sb.ToString();

            sb.Clear();
            sb.Append(Tabla);
            Tabla = sb.Replace("'", "\\'").ToString();  //Cambiar las comillas por \'
            string Cadena = Tabla + ";" +  //Tabla
                            Codigo + ";" + //Código
                            Descripcion + ";" +  //Descripción
                            Condicion + ";" +  //Condición
                            ObjCodigo + ";" + //Nombre del objeto que recibe el Código
                            ObjDescripcion;  //Nombre del objeto que recibe la descripción

            // The BuscarFOMAGEXT opener clears bBuscarPostBack, so a pick fills the inputs without
            // posting back.
            return "javascript:return BuscarFOMAGEXT('" + Encriptar.Encripta(Cadena) + "','" +
                   ObjCodigo + "','" + ObjDescripcion + "');";
        }

        public static string BuscarAfiliado(string objCodigo, string objDescripcion)
        {
            return BuscarIl("AFILIADO_VFM", "CODAFILIADO", "DOCUMENTOYNOMBRE", string.Empty, objCodigo, objDescripcion);
        }

        public static string BuscarTerceroFM(string objCodigo, string objDescripcion)
        {
            // DISTINCT travels inside the code field, as in BuscarJs.
            return BuscarIl("TERCEROS_TFM", "DISTINCT CODTERCERO", "TERCERO", string.Empty, objCodigo, objDescripcion);
        }
    }
}
