/*
 * Wraps the CosteoProceso_TCL table with insert, update, delete and keyed select commands. These
 * commands are built once in the constructor on one shared connection and get new values on each
 * call. Insertar, Actualizar and Borrar each check a permission through Motor.Seguridad, run their
 * command, and write an audit entry through Motor.Auditoria. That entry uses JSON snapshots of the
 * row that the two-argument Seleccionar loads into the shared dsCosteoProceso dataset. DataSource
 * exposes that dataset's table, while CargarFiltro fills a separate dataset read through
 * DataSourceFiltro.
 */
using System;
using System.Data;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class CosteoProcesoBD : BaseBD
    {
        /// <summary>
        /// Holds the rows last loaded by either Seleccionar overload; the write methods serialize
        /// it for audit and DataSource returns its table.
        /// </summary>
        private CosteoProcesoDs dsCosteoProceso;
        /// <summary>
        /// The four commands built in the constructor share cnBD; their parameters are declared
        /// once there, and only their values change per call.
        /// </summary>
        private IDbCommand dcIns, dcUpd, dcDel, dcSel, dcSelFiltro;
        private IDbConnection cnBD;
        /// <summary>
        /// daDatos runs dcSel; daFiltro and dsFiltro stay null until CargarFiltro creates them.
        /// </summary>
        private IDbDataAdapter daDatos, daFiltro;
        private CosteoProcesoFltDs dsFiltro;

        public CosteoProcesoBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsCosteoProceso = new CosteoProcesoDs();

            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);

            // The adapter wraps dcSel, so each CargarDatos through daDatos runs the keyed select
            // with whatever CodCosteoProceso value is set at that moment.
            daDatos = Motor.CrearDataAdapter(dcSel);

            // Motor.CrearParam registers a named parameter on the command and its result is
            // concatenated into the SQL, so the placeholders follow the same order as the column
            // list.
            dcIns.CommandText = "Insert into CosteoProceso_TCL(CodCosteoProceso,CosteoProceso,FechaCorte,Estado,CodConceptoGrupo,GradoPorDefecto,Multiplicador)"
                                   + " values(" + Motor.CrearParam(dcIns, "CodCosteoProceso") + "," + Motor.CrearParam(dcIns, "CosteoProceso") + "," + Motor.CrearParam(dcIns, "FechaCorte")
                                   + "," + Motor.CrearParam(dcIns, "Estado") + "," + Motor.CrearParam(dcIns, "CodConceptoGrupo") + "," + Motor.CrearParam(dcIns, "GradoPorDefecto") + "," + Motor.CrearParam(dcIns, "Multiplicador") + ")";
            // The key appears only in the where clause, so an update never changes
            // CodCosteoProceso, and a code with no row matches nothing.
            dcUpd.CommandText = "Update CosteoProceso_TCL set CosteoProceso=" + Motor.CrearParam(dcUpd, "CosteoProceso") + ",FechaCorte=" + Motor.CrearParam(dcUpd, "FechaCorte") + ",Estado=" + Motor.CrearParam(dcUpd, "Estado")
                                   + ",CodConceptoGrupo=" + Motor.CrearParam(dcUpd, "CodConceptoGrupo") + ",GradoPorDefecto=" + Motor.CrearParam(dcUpd, "GradoPorDefecto") + ",Multiplicador=" + Motor.CrearParam(dcUpd, "Multiplicador") + " where CodCosteoProceso=" + Motor.CrearParam(dcUpd, "CodCosteoProceso");
            dcDel.CommandText = "Delete from CosteoProceso_TCL  where CodCosteoProceso=" + Motor.CrearParam(dcDel, "CodCosteoProceso");
            dcSel.CommandText = "Select CodCosteoProceso,CosteoProceso,FechaCorte,Estado,CodConceptoGrupo,GradoPorDefecto,Multiplicador  from CosteoProceso_TCL"
                                   + "  where  CodCosteoProceso=" + Motor.CrearParam(dcSel, "CodCosteoProceso");

        }

        /// <summary>
        /// The connection, dataset and four commands are released only when disposing is true; the
        /// fields are set to null in both cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsCosteoProceso.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }

            cnBD = null;
            dsCosteoProceso = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            base.Dispose(disposing);
        }

        public void Insertar(string CodCosteoProceso, string CosteoProceso, DateTime FechaCorte, string Estado, string CodConceptoGrupo, string GradoPorDefecto
        , decimal Multiplicador)
        {
            // The insert permission is checked before any value is bound or the command runs.
            Motor.Seguridad.Permiso("CosteoProceso", "I");

            Motor.ValorParam(dcIns, "CodCosteoProceso", CodCosteoProceso);
            Motor.ValorParam(dcIns, "CosteoProceso", CosteoProceso);
            Motor.ValorParam(dcIns, "FechaCorte", FechaCorte);
            Motor.ValorParam(dcIns, "Estado", Estado);
            Motor.ValorParam(dcIns, "CodConceptoGrupo", CodConceptoGrupo);
            Motor.ValorParam(dcIns, "GradoPorDefecto", GradoPorDefecto);
            Motor.ValorParam(dcIns, "Multiplicador", Multiplicador);
            Motor.EjecutarNoQuery(dcIns);
            // Reloads the inserted row so the audit entry records it as read back from the table
            // rather than the raw arguments.
            Seleccionar(CodCosteoProceso, false);

            string nuevo = Motor.Auditoria.SerializarJson(dsCosteoProceso.Tables["CosteoProceso_TCL"]);
            Motor.Auditoria.Pista("CL", "CosteoProceso", "I", nuevo);          
        }

        public void Actualizar(string CodCosteoProceso, string CosteoProceso, DateTime FechaCorte, string Estado, string CodConceptoGrupo, string GradoPorDefecto
        , decimal Multiplicador)
        {
            // Loads the current row first so its JSON can serve as the before-image; this read
            // happens ahead of the update permission check.
            Seleccionar(CodCosteoProceso, false);

            string anterior = Motor.Auditoria.SerializarJson(dsCosteoProceso.Tables["CosteoProceso_TCL"]);

            Motor.Seguridad.Permiso("CosteoProceso", "U");
            Motor.ValorParam(dcUpd, "CodCosteoProceso", CodCosteoProceso);
            Motor.ValorParam(dcUpd, "CosteoProceso", CosteoProceso);
            Motor.ValorParam(dcUpd, "FechaCorte", FechaCorte);
            Motor.ValorParam(dcUpd, "Estado", Estado);
            Motor.ValorParam(dcUpd, "CodConceptoGrupo", CodConceptoGrupo);
            Motor.ValorParam(dcUpd, "GradoPorDefecto", GradoPorDefecto);
            Motor.ValorParam(dcUpd, "Multiplicador", Multiplicador);
            Motor.EjecutarNoQuery(dcUpd);
            // A second load captures the row after the update, and the audit call receives both
            // the new and the previous snapshot.
            Seleccionar(CodCosteoProceso, false);

            string nuevo = Motor.Auditoria.SerializarJson(dsCosteoProceso.Tables["CosteoProceso_TCL"]);
            Motor.Auditoria.Pista("CL", "CosteoProceso", "U", nuevo, anterior);            
        }

        /// <summary>
        /// Unlike the two-argument overload, this one checks the select permission, reloads with
        /// every provider, and writes an "S" audit entry with the loaded data.
        /// </summary>
        public void Seleccionar(string CodCosteoProceso)
        {
            Motor.Seguridad.Permiso("CosteoProceso", "S");

            Motor.ValorParam(dcSel, "CodCosteoProceso", CodCosteoProceso);
            Motor.CargarDatos(dsCosteoProceso, daDatos, "CosteoProceso_TCL");

            string datos = Motor.Auditoria.SerializarJson(dsCosteoProceso.Tables["CosteoProceso_TCL"]);
            Motor.Auditoria.Pista("CL", "CosteoProceso", "S", datos);            
        }

        /// <summary>
        /// Reloads without a permission check or an audit entry. With MySql inside an active
        /// transaction the load is skipped and dsCosteoProceso keeps what it held before. With any
        /// other provider, or with MySql outside a transaction, the keyed row is reloaded.
        /// </summary>
        public void Seleccionar(string CodCosteoProceso, bool auditoriaConsulta)
        {
            if (Motor.Certificado.ProveedorBD != EnumProveedorBD.MySql || (Motor.Certificado.ProveedorBD == EnumProveedorBD.MySql && !Motor.TransaccionActiva))
            {
                Motor.ValorParam(dcSel, "CodCosteoProceso", CodCosteoProceso);
                Motor.CargarDatos(dsCosteoProceso, daDatos, "CosteoProceso_TCL");
            }
        }

        public void Borrar(string CodCosteoProceso)
        {
            // The row is snapshotted before deletion because it can't be read back afterwards; the
            // audit entry uses this pre-delete JSON.
            Seleccionar(CodCosteoProceso, false);

            string auditoria = Motor.Auditoria.SerializarJson(dsCosteoProceso.Tables["CosteoProceso_TCL"]);

            Motor.Seguridad.Permiso("CosteoProceso", "D");
            Motor.ValorParam(dcDel, "CodCosteoProceso", CodCosteoProceso);
            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista("CL", "CosteoProceso", "D", auditoria);            
        }

        public DataTable DataSource
        {
            // Returns the table from the most recent load by either Seleccionar overload.
            get { return dsCosteoProceso.Tables["CosteoProceso_TCL"]; }
        }

        /// <summary>
        /// Each argument is an optional filter: an empty string omits its clause, and a null
        /// argument throws on ToString. Example: Estado "A" with all others empty yields the join
        /// query plus " And CP.Estado=" and the Estado placeholder.
        /// </summary>
        public void CargarFiltro(string CodCosteoProceso, string FechaCorte, string Estado, string CodConceptoGrupo, string GradoPorDefecto)
        {
            string criterio;
            string ssql = "";

            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new CosteoProcesoFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            // The join on CodConceptoGrupo leaves out cost processes with no matching
            // ConceptoGrupo_TCL row and returns the group name rather than its code.
            criterio = @"Select CP.CodCosteoProceso, CP.CosteoProceso,CP.FechaCorte,CG.ConceptoGrupo,CP.GradoPorDefecto,CP.Estado From CosteoProceso_TCL CP, ConceptoGrupo_TCL CG Where CP.CodConceptoGrupo=CG.CodConceptoGrupo";

            if (CodCosteoProceso.ToString() != "")
                ssql += " And CP.CodCosteoProceso=" + Motor.CrearParam(dcSelFiltro, "CodCosteoProceso", CodCosteoProceso.ToString());

            // The date goes through Motor.Sql.Fecha and is written into the SQL text instead of
            // being bound as a parameter.
            if (FechaCorte.ToString() != "")
                ssql += " And CP.FechaCorte=" + Motor.Sql.Fecha(FechaCorte.ToString());

            if (Estado.ToString() != "")
                ssql += " And CP.Estado=" + Motor.CrearParam(dcSelFiltro, "Estado", Estado.ToString());

            if (CodConceptoGrupo.ToString() != "")
                ssql += " And CG.CodConceptoGrupo=" + Motor.CrearParam(dcSelFiltro, "CodConceptoGrupo", CodConceptoGrupo.ToString());

            if (GradoPorDefecto.ToString() != "")
                ssql += " And CP.GradoPorDefecto=" + Motor.CrearParam(dcSelFiltro, "GradoPorDefecto", GradoPorDefecto.ToString());

            dcSelFiltro.CommandText = criterio + ssql;

            // Fills the Filtro table of dsFiltro, which DataSourceFiltro later reads.
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);

            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// Appends an " And column=" clause for each non-empty argument to the new command's text,
        /// using unqualified column names.
        /// </summary>
        public IDbCommand CargarFiltroII(string CodCosteoProceso, string FechaCorte, string Estado, string CodConceptoGrupo, string GradoPorDefecto)
        {
            IDbCommand dcSelFiltro;
            using (dcSelFiltro = Motor.CrearCommand(cnBD))
            {
                if (CodCosteoProceso.ToString() != "")
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " And CodCosteoProceso=" + Motor.CrearParam(dcSelFiltro, "CodCosteoProceso", CodCosteoProceso.ToString());

                if (FechaCorte.ToString() != "")
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " And FechaCorte=" + Motor.Sql.Fecha(FechaCorte.ToString());

                if (Estado.ToString() != "")
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " And Estado=" + Motor.CrearParam(dcSelFiltro, "Estado", Estado.ToString());

                if (CodConceptoGrupo.ToString() != "")
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " And CodConceptoGrupo=" + Motor.CrearParam(dcSelFiltro, "CodConceptoGrupo", CodConceptoGrupo.ToString());

                if (GradoPorDefecto.ToString() != "")
                    dcSelFiltro.CommandText = dcSelFiltro.CommandText + " And GradoPorDefecto=" + Motor.CrearParam(dcSelFiltro, "GradoPorDefecto", GradoPorDefecto.ToString());
            }
            return dcSelFiltro;
        }

        /// <summary>
        /// Returns the CosteoProceso text stored for the given code, converted with ToString; the
        /// command is disposed when the method returns.
        /// </summary>
        public string ValidaCosteoProceso(string CodCosteoProceso)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "Select CosteoProceso From CosteoProceso_TCL Where CodCosteoProceso=" + Motor.CrearParam(dc, "CodCosteoProceso", CodCosteoProceso.ToString());
                return Motor.LeerEscalar(dc, "").ToString();
            }
        }
        /// <summary>
        /// Looks the code up in Grado_VIPP and returns the matching Grado value converted to a
        /// string.
        /// </summary>
        public string ValidaGrado(string CodGrado)
        {
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                dc.CommandText = "Select Grado From Grado_VIPP Where Grado=" + Motor.CrearParam(dc, "CodGrado", CodGrado.ToString());
                return Motor.LeerEscalar(dc, "").ToString();
            }

        }

        public DataTable DataSourceFiltro
        {
            // Needs a prior CargarFiltro call, because dsFiltro is assigned only there.
            get { return dsFiltro.Tables["Filtro"]; }
        }

    }
}
