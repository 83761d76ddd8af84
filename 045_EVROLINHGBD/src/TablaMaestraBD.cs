/*
 * Reads and saves rows of a table whose column list comes from its TablaMaestra_TH entry, and
 * lists the active entries of that registry. TablaMaestraBD reuses one connection, command and
 * adapter, and keeps every loaded table in dsMaestra. Guardar uses the sTabla set by CargarEsquema
 * or CargarDatos, so one of them must run first.
 */
using System.Linq;
using System.Data;

namespace EVROLIN.HG.BD
{
    public class TablaMaestraBD : BaseBD
    {
        private IDbCommand dcSel;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        public DataSet dsMaestra;
        public string sTabla, sColumnas;
        public TablaMaestraBD(Motor MotorBD) : base(MotorBD)
        {
            dsMaestra = new DataSet();

            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
        }
        public void CargarEsquema(string Tabla)
        {
            sTabla = Tabla;

            // The column list is the Columnas value of the TablaMaestra_TH row whose Tabla
            // matches, with "*" passed as the last argument.
            sColumnas = (string)Motor.LeerEscalar("Columnas", "TablaMaestra_TH", "Tabla=" + Motor.Sql.Cadena(Tabla), "*");
            Motor.CargarEsquemaTabla(dsMaestra, Tabla, sColumnas);
        }
        public void CargarDatos(string Tabla, string Condicion)
        {
            sTabla = Tabla;

            sColumnas = (string)Motor.LeerEscalar("Columnas", "TablaMaestra_TH", "Tabla=" + Motor.Sql.Cadena(Tabla), "*");
            dcSel.CommandText = "Select " + sColumnas + " from " + sTabla;
            // An empty Condicion leaves out the where clause; any other text is appended exactly
            // as given.
            if (Condicion != "") dcSel.CommandText += " where " + Condicion;
            Motor.CargarDatos(dsMaestra, daDatos, sTabla, 30);
        }
        public void Guardar()
        {
            // The select is rebuilt from the current column list before the adapter is prepared
            // for the update.
            sColumnas = (string)Motor.LeerEscalar("Columnas", "TablaMaestra_TH", "Tabla=" + Motor.Sql.Cadena(sTabla), "*");
            dcSel.CommandText = "Select " + sColumnas + " from " + sTabla;
            Motor.PrepararAdapterUpdate(daDatos);

            Motor.Update(dsMaestra, daDatos, sTabla);
        }
    }
    public class TablaMaestraLS2 : LsSel
    {
        public TablaMaestraLS2(Motor Motor, string Modulo, string DescripcionLike, bool AgregarItemTodo)
            : base(Motor, "TablaMaestra_TH", "CodTabla", "TablaDescripcion", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;

            // The filter always starts with Activa='S', and each optional part is added with " and
            // " only when its argument is not empty.
            string sCon = "Activa='S'", sSql = "";
            if (Modulo != "") sCon += " and CodModulo=" + Motor.Sql.Cadena(Modulo);
            if (DescripcionLike != "") sCon += " and " + Motor.Sql.DividirParaLike(DescripcionLike, "TablaDescripcion");

            sSql = Motor.Seguridad.PermisoSql("=TablaMaestra_TH.Tabla", "S");
            // The permission subquery is added only when PermisoSql returns text that is not
            // empty.
            if (sSql != "") sCon += " and exists(" + sSql + ")";

            Condicion = sCon;
            CargarDatos();
        }
    }
}
