/*
 * Loads a selection list of active TablaMaestra_TH rows, keyed by CodTabla and shown by
 * TablaDescripcion, filtered by module, description words and the user's permission subquery
 * before CargarDatos runs.
 */
namespace EVROLIN.HG.BD
{
    public class TablaMaestraLS : LsSel
    {
        public TablaMaestraLS (Motor Motor, string Modulo, string DescripcionLike, bool AgregarItemTodo) :
            base(Motor, "TablaMaestra_TH", "CodTabla", "TablaDescripcion", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
            string Cond = "Activa='S'";
            string Seguridad = "";
            if (Modulo != "")
                Cond = Cond + " and CodModulo=" + Motor.Sql.Cadena(Modulo);
            if (DescripcionLike != "")
                Cond = Cond + " and " + Motor.Sql.DividirParaLike(DescripcionLike, "TablaDescripcion");
            // The exists(...) permission condition is added only when PermisoSql returns non-empty
            // text; otherwise no permission filter is added.
            Seguridad = Motor.Seguridad.PermisoSql("=TablaMaestra_TH.Tabla", "S");
            if (Seguridad != "")
               Cond = Cond + " and exists(" + Seguridad + ")";
            Condicion = Cond;
            CargarDatos();
        }
    }
}
