/*
 * Gives data access to the SubActividad_TSS table. The constructor builds insert, update, delete
 * and keyed select commands once, all on one connection and with named parameters. Each public
 * operation calls Motor.Seguridad.Permiso with an operation letter, fills the parameters, runs the
 * command through Motor, and then writes a Motor.Auditoria.Pista entry. Keyed selects load a typed
 * dataset that DataSource exposes. CargarFiltro assembles free SQL from optional criteria for
 * DataSourceFiltro, and the cost helpers compare summed subactivity costs with the parent
 * activity's ActividadValor.
 */
using System;
using System.Data;

namespace EvbeLio.SO.BD {
    using EVROLIN.HG.BD;

    public class SubActividadBD : BaseBD  {
        /// <summary>
        /// Holds the table "SubActividad_TSS" that Seleccionar loads and DataSource reads.
        /// </summary>
        private SubActividadDs dsSubActividad;
        /// <summary>
        /// Public and replaced on every CargarFiltro call; DataSourceFiltro reads its "Filtro"
        /// table.
        /// </summary>
        public DataSet dsFiltro;

        /// <summary>
        /// dcSelFiltro is created anew on each CargarFiltro call; the other four commands are built
        /// once and reused, so only their parameter values change between calls.
        /// </summary>
        private IDbCommand dcIns, dcUpd, dcDel, dcSel, dcSelFiltro;
        private IDbConnection cnBD;
        /// <summary>
        /// daDatos wraps dcSel; daFiltro is rebuilt per filter call around dcSelFiltro.
        /// </summary>
        private IDbDataAdapter daDatos, daFiltro;

        /// <summary>
        /// All commands share cnBD, and each parameter placeholder is created through
        /// Motor.CrearParam, so the names used here must match the names later passed to
        /// Motor.ValorParam.
        /// </summary>
        public SubActividadBD(Motor MotorBD)
            : base (MotorBD) {
            dsSubActividad = new SubActividadDs();
            cnBD = Motor.CrearConnection ();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            // The column list order matches the parameter order; dates are created with
            // DbType.Date, the other parameters with no explicit type.
            dcIns.CommandText = 
                "Insert into SubActividad_TSS(" +
                "CodActividadPanorama,CodSubActividad,SubActividad,FechaIni,FechaFin,SubActividadCosto," +
                "SubActividadEstado,Obs" +
                ") values(" +
                Motor.CrearParam(dcIns, "CodActividadPanorama") + "," + Motor.CrearParam(dcIns, "CodSubActividad") + "," + Motor.CrearParam(dcIns, "SubActividad") + "," + Motor.CrearParam(dcIns, "FechaIni", DbType.Date) + "," + Motor.CrearParam(dcIns, "FechaFin", DbType.Date) + "," + Motor.CrearParam(dcIns, "SubActividadCosto") + "," +
                Motor.CrearParam(dcIns, "SubActividadEstado") + "," + Motor.CrearParam(dcIns, "Obs") +
                ")";

            // The key columns CodActividadPanorama and CodSubActividad appear only in the where
            // clause, so an update never changes a row's key.
            dcUpd.CommandText = 
                "Update SubActividad_TSS set " +
                "SubActividad=" + Motor.CrearParam(dcUpd, "SubActividad") + ",FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni", DbType.Date) + ",FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", DbType.Date) + ",SubActividadCosto=" + Motor.CrearParam(dcUpd, "SubActividadCosto") + "," +
                "SubActividadEstado=" + Motor.CrearParam(dcUpd, "SubActividadEstado") + ",Obs=" + Motor.CrearParam(dcUpd, "Obs") +
                " where  " +
                "CodActividadPanorama=" + Motor.CrearParam(dcUpd, "CodActividadPanorama") + " And CodSubActividad=" + Motor.CrearParam(dcUpd, "CodSubActividad");

            // Removes at most the rows that match both key parts.
            dcDel.CommandText = 
                "Delete from SubActividad_TSS " +
                " where " +
                "CodActividadPanorama=" + Motor.CrearParam(dcDel, "CodActividadPanorama") + " And CodSubActividad=" + Motor.CrearParam(dcDel, "CodSubActividad");

            // Filters on the same two-part key, so Seleccionar loads the rows for one key pair
            // into dsSubActividad.
            dcSel.CommandText =
                "Select CodActividadPanorama,CodSubActividad,SubActividad,FechaIni,FechaFin,SubActividadCosto,SubActividadEstado,Obs from SubActividad_TSS " +
                " where " +
                "CodActividadPanorama=" + Motor.CrearParam(dcSel, "CodActividadPanorama") + " And CodSubActividad=" + Motor.CrearParam(dcSel, "CodSubActividad");


        }
        /// <summary>
        /// Disposes the connection, dataset and the four fixed commands only when disposing is
        /// true; the fields are set to null in both cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                cnBD.Dispose();
                dsSubActividad.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsSubActividad = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// The audit text is built before the permission call and the insert, from the argument
        /// values in "Name=value" pairs.
        /// </summary>
        public void Insertar(decimal CodActividadPanorama, decimal CodSubActividad, string SubActividad, DateTime FechaIni, DateTime FechaFin, decimal SubActividadCosto, string SubActividadEstado, object Obs) {
            string _DatosNuevos = " CodActividadPanorama=" + CodActividadPanorama.ToString() + " CodSubActividad=" + CodSubActividad.ToString() + " SubActividad=" +SubActividad.ToString()+ " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " SubActividadCosto=" + SubActividadCosto.ToString() + " SubActividadEstado=" +SubActividadEstado.ToString()+ " Obs=" + Obs.ToString();

            // The permission call comes before any parameter is set or SQL runs; the audit call
            // comes last, so an exception from EjecutarNoQuery means no Pista entry is written.
            Motor.Seguridad.Permiso("SubActividad", "I");
            Motor.ValorParam(dcIns, "CodActividadPanorama", CodActividadPanorama);
            Motor.ValorParam(dcIns, "CodSubActividad", CodSubActividad);
            Motor.ValorParam(dcIns, "SubActividad", SubActividad);
            Motor.ValorParam(dcIns, "FechaIni", FechaIni);
            Motor.ValorParam(dcIns, "FechaFin", FechaFin);
            Motor.ValorParam(dcIns, "SubActividadCosto", SubActividadCosto);
            Motor.ValorParam(dcIns, "SubActividadEstado", SubActividadEstado);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("SS", "SubActividad", "I", _DatosNuevos);

      }

        /// <summary>
        /// Same flow as Insertar with operation letter "U"; every non-key column is overwritten
        /// with the given values, including Obs.
        /// </summary>
        public void Actualizar(decimal CodActividadPanorama, decimal CodSubActividad, string SubActividad, DateTime FechaIni, DateTime FechaFin, decimal SubActividadCosto, string SubActividadEstado, object Obs) {
            string _DatosNuevos = " CodActividadPanorama=" + CodActividadPanorama.ToString() + " CodSubActividad=" + CodSubActividad.ToString() + " SubActividad=" +SubActividad.ToString()+ " FechaIni=" + FechaIni.ToString() + " FechaFin=" + FechaFin.ToString() + " SubActividadCosto=" + SubActividadCosto.ToString() + " SubActividadEstado=" +SubActividadEstado.ToString()+ " Obs=" + Obs.ToString();

            Motor.Seguridad.Permiso("SubActividad", "U");
            Motor.ValorParam(dcUpd, "CodActividadPanorama", CodActividadPanorama);
            Motor.ValorParam(dcUpd, "CodSubActividad", CodSubActividad);
            Motor.ValorParam(dcUpd, "SubActividad", SubActividad);
            Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
            Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
            Motor.ValorParam(dcUpd, "SubActividadCosto", SubActividadCosto);
            Motor.ValorParam(dcUpd, "SubActividadEstado", SubActividadEstado);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("SS", "SubActividad", "U", _DatosNuevos);

      }

        /// <summary>
        /// Loads into dsSubActividad under the table name "SubActividad_TSS", which is the name
        /// DataSource reads back.
        /// </summary>
        public void Seleccionar(decimal CodActividadPanorama, decimal CodSubActividad) {
            string _DatosNuevos = " CodActividadPanorama=" + CodActividadPanorama.ToString() + " CodSubActividad=" + CodSubActividad.ToString();

            Motor.Seguridad.Permiso("SubActividad", "S");
            Motor.ValorParam(dcSel,"CodActividadPanorama",CodActividadPanorama);
            Motor.ValorParam(dcSel,"CodSubActividad",CodSubActividad);
            Motor.CargarDatos(dsSubActividad, daDatos, "SubActividad_TSS");
            Motor.Auditoria.Pista("SS", "SubActividad", "S", _DatosNuevos);
 
      }

        /// <summary>
        /// Uses letter "D"; as with the other operations, auditing happens only after the command
        /// returns.
        /// </summary>
        public void Borrar(decimal CodActividadPanorama, decimal CodSubActividad) {
            string _DatosNuevos = " CodActividadPanorama=" + CodActividadPanorama.ToString() + " CodSubActividad=" + CodSubActividad.ToString();

            Motor.Seguridad.Permiso("SubActividad", "D");
            Motor.ValorParam(dcDel, "CodActividadPanorama", CodActividadPanorama);
            Motor.ValorParam(dcDel, "CodSubActividad", CodSubActividad);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("SS", "SubActividad", "D", _DatosNuevos);
       }

        /// <summary>
        /// Reads the parent activity's ActividadValor through LeerEscalar and parses its text form
        /// as a decimal.
        /// </summary>
        public decimal ActividadValor(decimal CodActividadPanorama)  {
            String _sql, _valor;
            decimal _Valor;

            // The key is written straight into the SQL text as its decimal string, not passed as a
            // parameter.
            _sql = "Select ActividadValor From ActividadPanorama_TSS " + " Where CodActividadPanorama=" + CodActividadPanorama.ToString();
            _valor = Motor.LeerEscalar(_sql, 0).ToString();
            _Valor = Decimal.Parse(_valor);
            return _Valor;
            
         }

        /// <summary>
        /// Checks whether adding a new cost keeps the activity within its value. Example: existing
        /// sum 800, new cost 150 gives 950; with ActividadValor 1000 it returns true, and with 900
        /// it returns false.
        /// </summary>
        public bool TotalSubActividadCosto(decimal CodActividadPanorama, int SubActividadCosto) {
            string _sql, _valor;
            decimal _Costo;

            _sql = "Select sum(SubActividadCosto) From SubActividad_TSS " + " Where CodActividadPanorama=" + CodActividadPanorama.ToString();
            _valor = Motor.LeerEscalar(_sql, 0).ToString();
            _Costo = Decimal.Parse(_valor) + (decimal) SubActividadCosto ;
            // Equality counts as within the limit.
            if (_Costo <= ActividadValor(CodActividadPanorama)) return true ; else return false;
            
         }

        /// <summary>
        /// Returns the projected total after one subactivity's cost changes, without comparing it
        /// with any limit. Example: sum 800, current cost 200, new cost 350 gives 800 − 200 + 350 =
        /// 950.
        /// </summary>
        public decimal TotalSubActividadCostoActualiza(decimal CodActividadPanorama, int SubActividadCosto, int SubActividadCostoActual) {
            string _sql, _valor;
            decimal _CostoNuevo;

            _sql = "Select sum(SubActividadCosto) From SubActividad_TSS " + " Where CodActividadPanorama=" + CodActividadPanorama.ToString();
            _valor = Motor.LeerEscalar(_sql, 0).ToString();
            _CostoNuevo = Decimal.Parse(_valor) - (decimal)SubActividadCostoActual;
            _CostoNuevo =_CostoNuevo +(decimal) SubActividadCosto;
            return _CostoNuevo;

         }

        /// <summary>
        /// Each criterion is turned into text; an empty string skips that condition, and every
        /// condition that is present is ANDed onto the base join.
        /// </summary>
        public void CargarFiltro(object CodActividadPanorama, object CodSubActividad, object SubActividad, object FechaIni, object FechaFin, object CodEstado) {

            String _cadenaSQL;
            String _cadenaSQLFiltro;

            _cadenaSQL = "";
            // The base query joins subactivities to their parent activity and to Dominio_TH rows
            // of domain 'SOESA', so the estado code becomes its description in the Estado column.
            _cadenaSQL = "Select S.CodActividadPanorama CodActividadPanorama, ActividadPanorama, S.CodSubActividad CodSubActividad, SubActividad, D.Descripcion Estado, FechaIni, FechaFin, SubActividadCosto From SubActividad_TSS S, ActividadPanorama_TSS AP, Dominio_TH D Where AP.CodActividadPanorama = S.CodActividadPanorama And D.CodDominio = 'SOESA' and D.Codigo = S.SubActividadEstado";

            // Decimal.Parse throws on non-numeric text, so only a parsed number is appended.
            // Example: "5" adds " and S.CodActividadPanorama =5".
            if (CodActividadPanorama.ToString() != "") _cadenaSQL = _cadenaSQL + " and S.CodActividadPanorama =" + Decimal.Parse(CodActividadPanorama.ToString()).ToString();
            if (CodSubActividad.ToString() != "") _cadenaSQL = _cadenaSQL + " and S.CodSubActividad =" + Decimal.Parse(CodSubActividad.ToString()).ToString();
            // The name match is delegated to Motor.Sql.DividirParaLike on the SubActividad column.
            if (SubActividad.ToString() != "") _cadenaSQL = _cadenaSQL + " and " + Motor.Sql.DividirParaLike(SubActividad.ToString().ToString(), "SubActividad");
            // Dates are compared as text passed through Motor.Sql.Cadena, so the match depends on
            // the text the caller supplies.
            if (FechaIni.ToString() != "") _cadenaSQL = _cadenaSQL + " and S.FechaIni=" + Motor.Sql.Cadena(FechaIni.ToString());
            if (FechaFin.ToString() != "") _cadenaSQL = _cadenaSQL + " and S.FechaFin=" + Motor.Sql.Cadena(FechaFin.ToString());
            if (CodEstado.ToString() != "") _cadenaSQL = _cadenaSQL + " and SubActividadEstado = " + Motor.Sql.Cadena(CodEstado.ToString());

            _cadenaSQLFiltro = _cadenaSQL;

            // A new command, dataset and adapter are created for each call, replacing the previous
            // dsFiltro reference.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new SubActividadFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = _cadenaSQLFiltro;
            // Results are loaded under the table name "Filtro", the name DataSourceFiltro looks
            // up.
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro");
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }


        /// <summary>
        /// Returns the "Filtro" table of whatever dsFiltro holds after the most recent CargarFiltro
        /// call.
        /// </summary>
        public DataTable DataSourceFiltro {
            get {
                return dsFiltro.Tables["Filtro"];
            }
        }

        /// <summary>
        /// Returns the rows from the most recent Seleccionar call.
        /// </summary>
        public DataTable DataSource {
            get {
                return dsSubActividad.Tables["SubActividad_TSS"];
            }
        } 

    }
}
