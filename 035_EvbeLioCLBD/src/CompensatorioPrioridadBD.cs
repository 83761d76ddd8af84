/*
 * Maintains CompensatorioPrioridad_TCL, which stores one Prioridad per CodConcepto. Commands are
 * prepared once in the constructor, and a typed DataSet table buffers the rows read for one
 * concept. Insert, delete and update each check a ComPrioridad permission and call the
 * two-argument Seleccionar to reload that concept, so the audit trail gets a JSON snapshot. That
 * snapshot is taken after the insert, before the delete, and both before and after the update.
 * ValidaConceptoColeccion and CargarFiltro build one-off commands: one looks up a concept's name,
 * the other composes filter conditions.
 */
namespace EvbeLio.CL.BD
{
    using System;
    using EVROLIN.HG.BD;
    using System.Data;
    using Modelo;

    public class CompensatorioPrioridadBD : BaseBD
    {
        IDbCommand dcIns;
        IDbCommand dcDel;
        IDbCommand dcSel;
        IDbCommand dcUpd;
        IDbConnection cnBD;
        /// <summary>
        /// The COMPENSATORIOPRIORIDAD_TCL table of this DataSet is the buffer that both Seleccionar
        /// overloads load and that every audit entry serializes.
        /// </summary>
        CompensatorioHorasDs dsCompensatorioHoras;

        public CompensatorioPrioridadBD(Motor MotorBD) : base (MotorBD)
        {
            this.dsCompensatorioHoras = new CompensatorioHorasDs();

            this.cnBD = this.Motor.CrearConnection();
            this.dcIns = this.Motor.CrearCommand(this.cnBD);
            this.dcDel = this.Motor.CrearCommand(this.cnBD);
            this.dcSel = this.Motor.CrearCommand(this.cnBD);
            this.dcUpd = this.Motor.CrearCommand(this.cnBD);

            this.dcIns.CommandText = "Insert into CompensatorioPrioridad_TCL (CodConcepto, Prioridad) values (" + this.Motor.CrearParam(this.dcIns, "CodConcepto") + "," + this.Motor.CrearParam(this.dcIns, "Prioridad") + ")";
            // Delete and update both key on CodConcepto, so each touches only the rows of the
            // given concept.
            this.dcDel.CommandText = "Delete CompensatorioPrioridad_TCL where CodConcepto = " + this.Motor.CrearParam(this.dcDel, "CodConcepto");
            this.dcUpd.CommandText = "Update CompensatorioPrioridad_TCL set Prioridad = " + this.Motor.CrearParam(this.dcUpd, "Prioridad") + " where CodConcepto = " + this.Motor.CrearParam(this.dcUpd, "CodConcepto");
            // The select is keyed on CodConcepto, so each load reads only that concept's rows.
            this.dcSel.CommandText = "Select CodConcepto, Prioridad from CompensatorioPrioridad_TCL where CodConcepto = " + this.Motor.CrearParam(this.dcSel, "CodConcepto");
        }

        public DataTable TablaCompensatorioPrioridad
        {
            get { return this.dsCompensatorioHoras.COMPENSATORIOPRIORIDAD_TCL; }
        }

        public DataTable TablaCompensatorioPrioridadFiltro
        {
            get { return this.dsCompensatorioHoras.COMPENSATORIOPRIORIDAD_TCL_FILTRO; }
        }

        /// <summary>
        /// Audited read: after the permission check for S, loads the concept and records the
        /// serialized table as an S entry in the audit trail.
        /// </summary>
        public void Seleccionar(string CodConcepto)
        {
            this.Motor.Seguridad.Permiso("ComPrioridad", "S");
            this.Motor.ValorParam(this.dcSel, "CodConcepto", CodConcepto);
            this.Motor.CargarDatos(this.TablaCompensatorioPrioridad, this.dcSel, false);
            string Datos = this.Motor.Auditoria.SerializarJson(this.TablaCompensatorioPrioridad);
            this.Motor.Auditoria.Pista("CL", "CompensatorioPrioridad", "S", Datos);
        }

        // Seleccionar sin realizar la auditoria de la consulta, de lo contrario se genera un error de SQL Server debido
        // a que el DataReader que está abierto en el método de Seleccionar() realiza otro query al insertar en la
        // Auditoría, cambiar el motor de base de datos.
        public void Seleccionar(string CodConcepto, bool auditoriaConsulta)
        {
            // Loads for any provider other than SqlClient, and for SqlClient only when no
            // transaction is active; for example, SqlClient with TransaccionActiva true reads
            // nothing, and TablaCompensatorioPrioridad keeps its previous contents.
            if (this.Motor.Certificado.ProveedorBD != EnumProveedorBD.SqlClient || (this.Motor.Certificado.ProveedorBD == EnumProveedorBD.SqlClient && !this.Motor.TransaccionActiva))
            {
                this.Motor.ValorParam(this.dcSel, "CodConcepto", CodConcepto);
                this.Motor.CargarDatos(this.TablaCompensatorioPrioridad, this.dcSel, false);
            }
        }

        public void Insertar(string CodConcepto, decimal Prioridad)
        {
            this.Motor.Seguridad.Permiso("ComPrioridad", "I");
            this.Motor.ValorParam(this.dcIns, "CodConcepto", CodConcepto);
            // Prioridad is passed to the parameter as its string form.
            this.Motor.ValorParam(this.dcIns, "Prioridad", Prioridad.ToString());
            this.Motor.EjecutarNoQuery(this.dcIns);
            // This reload follows the insert, so the snapshot shows the new row whenever the load
            // is not skipped.
            this.Seleccionar(CodConcepto, true);
            string Datos = this.Motor.Auditoria.SerializarJson(this.TablaCompensatorioPrioridad);
            this.Motor.Auditoria.Pista("CL", "CompensatorioPrioridad", "I", Datos);
        }

        public void Eliminar(string CodConcepto)
        {
            this.Motor.Seguridad.Permiso("ComPrioridad", "D");
            this.Motor.ValorParam(this.dcDel, "CodConcepto", CodConcepto);
            // The snapshot is taken before the delete runs, so the audit entry stores the removed
            // data in the old-data position after an empty new-data argument.
            this.Seleccionar(CodConcepto, true);
            string Datos = this.Motor.Auditoria.SerializarJson(this.TablaCompensatorioPrioridad);
            this.Motor.EjecutarNoQuery(this.dcDel);
            this.Motor.Auditoria.Pista("CL", "CompensatorioPrioridad", "D", "", Datos);
        }

        public void Actualizar(string CodConcepto, decimal Prioridad)
        {
            this.Motor.Seguridad.Permiso("ComPrioridad", "U");
            // Both parameters are set before the reloads; dcSel is a separate command, so
            // reloading does not touch the update's values.
            this.Motor.ValorParam(this.dcUpd, "Prioridad", Prioridad.ToString());
            this.Motor.ValorParam(this.dcUpd, "CodConcepto", CodConcepto);
            this.Seleccionar(CodConcepto, true);
            string DatosAntiguos = this.Motor.Auditoria.SerializarJson(this.TablaCompensatorioPrioridad);            
            this.Motor.EjecutarNoQuery(this.dcUpd);
            // The second reload captures the new Prioridad; when a SqlClient transaction is active
            // both reloads are skipped, so both snapshots serialize the same table contents.
            this.Seleccionar(CodConcepto, true);
            string DatosNuevos = this.Motor.Auditoria.SerializarJson(this.TablaCompensatorioPrioridad);
            this.Motor.Auditoria.Pista("CL", "CompensatorioPrioridad", "U", DatosNuevos, DatosAntiguos);
        }

        /// <summary>
        /// Returns the CONCEPTO name of CodConcepto only if it is in collection CONCEPT_HORAEXT
        /// with ACTIVO 'S', passing string.Empty as LeerEscalar's default; the using block disposes
        /// the command after the read.
        /// </summary>
        public string ValidaConceptoColeccion(string CodConcepto)
        {
            using (IDbCommand dc = this.Motor.CrearCommand(this.cnBD))
            {
                dc.CommandText = "SELECT C.CONCEPTO FROM CONCEPTO_TCL C, COLECCIONCONCEPTO_TCL CC WHERE CC.CODCONCEPTO = C.CODCONCEPTO AND CC.CODCOLECCION = 'CONCEPT_HORAEXT' AND C.ACTIVO = 'S' " + "And C.CODCONCEPTO = " + this.Motor.CrearParam(dc, "CodConcepto", CodConcepto);
                var concepto = (string)this.Motor.LeerEscalar(dc, string.Empty);
                return concepto;
            }
        }

        /// <summary>
        /// Starts a new command with empty text and appends one AND condition for each argument
        /// that is not DBNull.Value; for example, CodConcepto "X1", Concepto DBNull and Prioridad 2
        /// yield the CODCONCEPTO and PRIORIDAD conditions with their parameters attached.
        /// </summary>
        public IDbCommand CargarFiltro(object CodConcepto, object Concepto, object Prioridad)
        {
            IDbCommand dcSelFiltro;
            dcSelFiltro = this.Motor.CrearCommand(this.cnBD);
            {
                if (CodConcepto != DBNull.Value)
                    dcSelFiltro.CommandText += (" AND CODCONCEPTO = " + this.Motor.CrearParam(dcSelFiltro, "CODCONCEPTO", CodConcepto.ToString()));

                if (Concepto != DBNull.Value)
                    dcSelFiltro.CommandText += (" AND " + this.Motor.Sql.DividirParaLike(Concepto.ToString(), "CONCEPTO", dcSelFiltro));

                if (Prioridad != DBNull.Value)
                    dcSelFiltro.CommandText += (" AND PRIORIDAD = " + this.Motor.CrearParam(dcSelFiltro, "PRIORIDAD", Prioridad.ToString()));
            }
            // The command is not disposed here, so the caller owns it along with the parameters
            // added to it.
            return dcSelFiltro;
        }        
    }
}
