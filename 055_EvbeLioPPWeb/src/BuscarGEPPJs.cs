using EVROLIN.HG.Web;

namespace EvbeLio.PP.Web
{
    ///<summary>
    /// Clase BuscarGEPPJs
    /// </summary>

    public class BuscarGEPPJs
    {
        /// <summary>
        /// All members are static, so an instance holds no state.
        /// </summary>
        public BuscarGEPPJs()
        {
        }

        /// <summary>
        /// Crea el javascript para buscar la entidad Legislacion
        /// </summary>
        /// <param name="Condicion">Condicion para la busqueda</param>
        /// <param name="ObjCodigo">Control donde se retorna el codigo</param>
        /// <param name="ObjDescripcion">Control donde se retorna la descripcion</param>
        /// <returns>String con el javascript</returns>
        public static string BuscarLegislacion_TGEIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // The first three arguments name the source, the code column and the description
            // column, which feed ObjCodigo and ObjDescripcion.
            return BuscarJs.BuscarIl("Legislacion_TGE", "Consecutivo", "EscalafonLegislacion", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarAcademicaIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // The columns are qualified with alias A, so the alias and the column names must
            // change together.
            return BuscarJs.BuscarIl(" Academica_TPP A", "A.ConSecutivo", "A.Programa", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarInstitucionIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarIl("Institucion_TH ", "CodInstitucion", "Institucion", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarescalafonHistoriaIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // "Grado" serves as both code and description, so both target controls receive the
            // same value.
            return BuscarJs.BuscarIl("EscalafonHistoria_TGE", "Grado", "Grado", Condicion, ObjCodigo, ObjDescripcion);
        }
        public static string BuscarGradoEscalafonHistoriaIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // Two aliased sources are listed, and the description is qualified with GC, so the
            // aliases must stay in step with that column name.
            return BuscarJs.BuscarIl("Grado_TPP GC, EscalafonHistoria_TGE EH", "CodGrado", "GC.Grado", Condicion, ObjCodigo, ObjDescripcion);
        }
        /// <summary>
        /// Crea el javascript con postback para buscar la entidad Negado Por
        /// </summary>
        /// <param name="Condicion">Condicion para la busqueda</param>
        /// <param name="ObjCodigo">Control donde se retorna el codigo</param>
        /// <param name="ObjDescripcion">Control donde se retorna la descripcion</param>
        /// <returns>String con el javascript</returns>
        public static string BuscarNegadoPorConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            // The ConPostBack variant is for lookups whose selection must reach the server.
            return BuscarJs.BuscarConPostBackIl("EscalafonNegadoPor_TGE", "CodNegadoPor", "NegadoPor", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarRevocadoPorConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("EscalafonRevocadoPor_TGE", "CodRevocadoPor", "RevocadoPor", Condicion, ObjCodigo, ObjDescripcion);
        }

        public static string BuscarEnterEvaluadorConPostBackIl(string Condicion, string ObjCodigo, string ObjDescripcion)
        {
            return BuscarJs.BuscarConPostBackIl("EnteEvaluador_TGE", "CodEnteEvaluador", "EnteEvaluador", Condicion, ObjCodigo, ObjDescripcion);
        }
    }
}
