/*
 * Stores and reads rows of the CuentaPresupuestal_TCL table through the Motor database engine, and
 * records an audit trail entry for each read and change. The constructor prepares parameterized
 * insert, update and delete commands on one shared connection, so the write methods only set
 * parameter values and execute them. SeleccionarCuentaPresupuestal reloads the shared
 * DatosCuentaPresupuestal table, and the write methods serialize that table as before and after
 * snapshots for Motor.Auditoria.Pista. A second class sets up a list selector over
 * ArbolFormato_TH.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{ 
    public class CuentaPresupuestalBD : BaseBD
         {
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        /// <summary>
        /// Typed dataset whose CuentaPresupuestal_TCL table is refilled by every
        /// SeleccionarCuentaPresupuestal call, so its content is whatever row was looked up last.
        /// </summary>
        private CuentaPresupuestalDs dsCuentaPresupuestal;
        private IDbConnection cnBD;
        private IDbCommand dcSel;
        private IDbDataAdapter daDatos;
        /// <summary>
        /// Every command is created on cnBD, and each placeholder comes from Motor.CrearParam,
        /// which also registers the parameter that ValorParam later fills by the same name.
        /// </summary>
        public CuentaPresupuestalBD(Motor MotorBD) : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            daDatos = Motor.CrearDataAdapter(dcSel);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
            dsCuentaPresupuestal = new CuentaPresupuestalDs();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);

            dcIns.CommandText = "Insert into CuentaPresupuestal_TCL (CodCuentaPresupuestal,CuentaPresupuestal,CodPadre,EsGrupo,Nivel,CodArbolFormato,Activo) " +
                "values (" + Motor.CrearParam(dcIns, "CodCuentaPresupuestal") + "," + Motor.CrearParam(dcIns, "CuentaPresupuestal") + "," + Motor.CrearParam(dcIns, "CodPadre") + "," + Motor.CrearParam(dcIns, "EsGrupo") + "," + Motor.CrearParam(dcIns, "Nivel") + "," + Motor.CrearParam(dcIns, "CodArbolFormato") + "," + Motor.CrearParam(dcIns, "Activo") + ")";


            // The where clause reuses the CodCuentaPresupuestal placeholder through NombreParam,
            // so the row is found by the same value that is written to that column.
            dcUpd.CommandText = "Update CuentaPresupuestal_TCL  set CodCuentaPresupuestal= " + Motor.CrearParam(dcUpd, "CodCuentaPresupuestal") + ", CuentaPresupuestal= " + Motor.CrearParam(dcUpd, "CuentaPresupuestal") + ", CodPadre= " + Motor.CrearParam(dcUpd, "CodPadre") + ", EsGrupo= " + Motor.CrearParam(dcUpd, "EsGrupo") + ", Nivel = " + Motor.CrearParam(dcUpd, "Nivel") + ", CodArbolFormato = " + Motor.CrearParam(dcUpd, "CodArbolFormato") + ", Activo = " + Motor.CrearParam(dcUpd, "Activo") +

            " where CodCuentaPresupuestal =" + Motor.NombreParam("CodCuentaPresupuestal");

            dcDel.CommandText = "Delete from CuentaPresupuestal_TCL where  CodCuentaPresupuestal= " + Motor.CrearParam(dcDel, "CodCuentaPresupuestal");



            dcSel.CommandText = "Select CodCuentaPresupuestal, CuentaPresupuestal, CodPadre,EsGrupo,Nivel,CodArbolFormato,Activo From CuentaPresupuestal_TCL  where CodCuentaPresupuestal= " + Motor.CrearParam(dcSel, "CodCuentaPresupuestal");
        }
        /// <summary>
        /// Connection and commands are disposed only on an explicit dispose, but the fields are set
        /// to null in both cases before the base class finishes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcSel.Dispose();
                dcIns.Dispose();

                dcDel.Dispose();

                dcUpd.Dispose();
            }
            cnBD = null;
            dcSel = null; dcDel = null; dcUpd = null;
            base.Dispose(disposing);
            dcIns = null;
        }

        /// <summary>
        /// Returns a new command whose text is built only from " AND ..." filter fragments, each
        /// with its own parameter, and leaves running it to the caller.
        /// </summary>
        public System.Data.IDbCommand CargarFiltroCuentaPresupuestal(string CodCuentaPresupuestal, string Estado, string Padre)
        {
            System.Data.IDbCommand dcSel = Motor.CrearCommand(cnBD);
            {

                // With a code given, Padre is added only if non-empty, and Estado only if Padre
                // was also added; for example code "10", Padre "", Estado "1" yields just the code
                // filter.
                if (CodCuentaPresupuestal.ToString() != "")
                {
                    dcSel.CommandText = dcSel.CommandText + " AND CodCuentaPresupuestal = " + Motor.CrearParam(dcSel, "CodCuentaPresupuestal", CodCuentaPresupuestal);
                    if (Padre.ToString() != "")
                    {
                        dcSel.CommandText = dcSel.CommandText + " AND CodPadre = " + Motor.CrearParam(dcSel, "CodPadre", Padre);
                        if (Estado.ToString() != "")
                            dcSel.CommandText = dcSel.CommandText + " AND Activo = " + Motor.CrearParam(dcSel, "Activo", Estado);
                    }

                }
                else
                {
                    // Without a code, Padre and Estado are each added when non-empty, so both
                    // empty leaves the command text unchanged.
                    if (Padre.ToString() != "")
                    {
                        if (Estado.ToString() != "")
                        {
                            dcSel.CommandText = dcSel.CommandText + " AND CodPadre = " + Motor.CrearParam(dcSel, "CodPadre", Padre);
                            dcSel.CommandText = dcSel.CommandText + " AND Activo = " + Motor.CrearParam(dcSel, "Activo", Estado);

                        }
                        else
                            dcSel.CommandText = dcSel.CommandText + " AND CodPadre = " + Motor.CrearParam(dcSel, "CodPadre", Padre);
                    }
                    else
                    {

                        if (Estado.ToString() != "")
                            dcSel.CommandText = dcSel.CommandText + " AND Activo = " + Motor.CrearParam(dcSel, "Activo", Estado);
                    }

                }


                return dcSel;

            }

        }
        /// <summary>
        /// Exposes the dataset table by name, so callers see the rows loaded by the most recent
        /// selection.
        /// </summary>
        public DataTable DatosCuentaPresupuestal
        {
            get
            {
                return dsCuentaPresupuestal.Tables["CuentaPresupuestal_TCL"];
            }
        }

        /// <summary>
        /// Replaces the contents of DatosCuentaPresupuestal with the row for the given code and
        /// then logs the loaded data as a select ("S") audit entry.
        /// </summary>
        public void SeleccionarCuentaPresupuestal(string CodCuentaPresupuestal)
        {
            using (System.Data.IDbCommand dsCommand = Motor.CrearCommand(cnBD))
            {
                dsCommand.CommandText = "Select CodCuentaPresupuestal, CuentaPresupuestal, CodPadre,EsGrupo,Nivel,CodArbolFormato,Activo from CuentaPresupuestal_TCL  where CodCuentaPresupuestal= " + Motor.CrearParam(dsCommand, "CodCuentaPresupuestal", CodCuentaPresupuestal);
                Motor.CargarDatos(DatosCuentaPresupuestal, dsCommand);
            }
            string AntesJson = Motor.Auditoria.SerializarJson(DatosCuentaPresupuestal);
            Motor.Auditoria.Pista("CL", "CuentaPresupuestal", "S", AntesJson);

        }

        /// <summary>
        /// Returns the CuentaPresupuestal column for the given code as a string, reading through a
        /// short-lived command instead of the shared dataset.
        /// </summary>
        public string ValidaCuentaPresupuestal(string CodCuentaPresupuestal)
        {
            using (System.Data.IDbCommand dcVal = Motor.CrearCommand(cnBD))
            {
                dcVal.CommandText = "select CuentaPresupuestal from CuentaPresupuestal_TCL  where CodCuentaPresupuestal = " + Motor.CrearParam(dcVal, "CodCuentaPresupuestal", CodCuentaPresupuestal);

                return Motor.LeerEscalar(dcVal, "").ToString();
            }
        }


        /// <summary>
        /// Loads the row first so its state before deletion can be serialized and passed as the
        /// second audit argument with an empty first one.
        /// </summary>
        public void BorrarCuentaPresupuestal(string CodCuentaPresupuestal)
        {
            SeleccionarCuentaPresupuestal(CodCuentaPresupuestal);
            string AntesJson = Motor.Auditoria.SerializarJson(DatosCuentaPresupuestal);
            Motor.ValorParam(dcDel, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista("CL", "CuentaPresupuestal", "D", "", AntesJson);
        }



        /// <summary>
        /// Empty Nivel or CodArbolFormato values are sent as DBNull; a null argument would throw on
        /// ToString.
        /// </summary>
        public void InsertarCuentaPresupuestal(string CodCuentaPresupuestal, string CuentaPresupuestal, string CodPadre, string EsGrupo, object Nivel, object CodArbolFormato, string Activo)
        {
            if (CodArbolFormato.ToString() == "")
                CodArbolFormato = System.DBNull.Value;

            if (Nivel.ToString() == "")
                Nivel = System.DBNull.Value;

            Motor.ValorParam(dcIns, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            Motor.ValorParam(dcIns, "CuentaPresupuestal", CuentaPresupuestal);
            Motor.ValorParam(dcIns, "CodPadre", CodPadre);
            Motor.ValorParam(dcIns, "EsGrupo", EsGrupo);
            Motor.ValorParam(dcIns, "Nivel", Nivel);
            Motor.ValorParam(dcIns, "CodArbolFormato", CodArbolFormato);
            Motor.ValorParam(dcIns, "Activo", Activo);
            Motor.EjecutarNoQuery(dcIns);

            // The row is read back after the insert, so the audit entry ("I") holds the stored
            // values rather than the raw arguments.
            SeleccionarCuentaPresupuestal(CodCuentaPresupuestal);
            string AntesJson = Motor.Auditoria.SerializarJson(DatosCuentaPresupuestal);

            Motor.Auditoria.Pista("CL", "CuentaPresupuestal", "I", AntesJson);
        }

        /// <summary>
        /// Parameters are set before execution so the current row can be read between them; the
        /// order select, update, select yields the before and after snapshots.
        /// </summary>
        public void ActualizarCuentaPresupuestal(string CodCuentaPresupuestal, string CuentaPresupuestal, string CodPadre, string EsGrupo, object Nivel, object CodArbolFormato, string Activo)
        {
            if (CodArbolFormato.ToString() == "")
                CodArbolFormato = System.DBNull.Value;

            if (Nivel.ToString() == "")
                Nivel = System.DBNull.Value;

            Motor.ValorParam(dcUpd, "CodCuentaPresupuestal", CodCuentaPresupuestal);
            Motor.ValorParam(dcUpd, "CuentaPresupuestal", CuentaPresupuestal);
            Motor.ValorParam(dcUpd, "CodPadre", CodPadre);
            Motor.ValorParam(dcUpd, "EsGrupo", EsGrupo);
            Motor.ValorParam(dcUpd, "Nivel", Nivel);
            Motor.ValorParam(dcUpd, "CodArbolFormato", CodArbolFormato);
            Motor.ValorParam(dcUpd, "Activo", Activo);

            SeleccionarCuentaPresupuestal(CodCuentaPresupuestal);
            string AntesJson = Motor.Auditoria.SerializarJson(DatosCuentaPresupuestal);

            // Runs only after AntesJson is captured; moving it earlier would make both snapshots
            // show the updated row.
            Motor.EjecutarNoQuery(dcUpd);
            SeleccionarCuentaPresupuestal(CodCuentaPresupuestal);
            string DespuesJson = Motor.Auditoria.SerializarJson(DatosCuentaPresupuestal);

            // Passes the after snapshot first and the before snapshot second, matching the
            // argument order used by the delete entry.
            Motor.Auditoria.Pista("CL", "CuentaPresupuestal", "U", DespuesJson, AntesJson);



        }

        /// <summary>
        /// Looks for any row whose CodPadre equals the given code, so a non-empty result means the
        /// account has child accounts.
        /// </summary>
        public string ValidaSiExisteCuentaPresupuestalPadre(string CodCuentaPresupuestal)
        {
            using (System.Data.IDbCommand dcVal = Motor.CrearCommand(cnBD))
            {
                // The parameter is named CodCuentaPresupuestal but is compared against the
                // CodPadre column.
                dcVal.CommandText = "select 'X' from CuentaPresupuestal_TCL  where CodPadre = " + Motor.CrearParam(dcVal, "CodCuentaPresupuestal", CodCuentaPresupuestal);

                return Motor.LeerEscalar(dcVal, "").ToString();
            }

        }

    }

    /// <summary>
    /// List selector over ArbolFormato_TH, passing CodArbolFormato as the code column and
    /// ArbolFormato as the text column to the base class.
    /// </summary>
    public class EstructuraArbolLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// The base receives false for its last argument, then the AgregarItemTodo property is set
        /// from the constructor argument.
        /// </summary>
        public EstructuraArbolLsSel(Motor MotorBD, bool AgregarItemTodo) : base(MotorBD, "ArbolFormato_TH", "CodArbolFormato", "ArbolFormato", false)
        {
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
