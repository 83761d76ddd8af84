/*
 * Supports a process identified by CodCompensatorioProceso and Periodo: it writes and removes
 * headers in CompensatorioProceso_TCL and loads working data into three tables of a typed DataSet.
 * Insertar and Eliminar check a CompensatorioProceso permission and audit a key=value text rather
 * than a serialized table. Each loading method builds a one-off command on the shared connection
 * and disposes it afterwards. CargarVinculaciones finds vinculaciones whose registered hours
 * exceed their limit, CargarHorasEmpleado reads one vinculacion's NovOcasional_TCL rows in a date
 * range ordered by concept priority, and CargarVinculacionesEliminar lists the vinculaciones
 * attached to a process. CodProcesoCompensatorio and SecuenciaProcesoCompensatorio read single
 * numbers from the header table.
 */
namespace EvbeLio.CL.BD
{
    using System;
    using System.Data;
    using Modelo;
    using EVROLIN.HG.BD;

    public class CompensatorioProcesoBD : BaseBD
    {
        private CompensatorioProcesoDs dsCompensatorioProceso;
        private IDbConnection cnBD;
        private IDbCommand dcDel;
        private IDbCommand dcIns;
        
        public CompensatorioProcesoBD(Motor MotorBD) : base(MotorBD)
        {
            this.dsCompensatorioProceso = new CompensatorioProcesoDs();

            this.cnBD = this.Motor.CrearConnection();

            this.dcDel = this.Motor.CrearCommand(this.cnBD);
            this.dcIns = this.Motor.CrearCommand(this.cnBD);

            this.dcDel.CommandText = "DELETE FROM CompensatorioProceso_TCL WHERE CodCompensatorioProceso = " + this.Motor.CrearParam(this.dcDel, "CodCompensatorioProceso");
            // Usuario and FechaCreacion are embedded as literals when the constructor runs, so
            // every insert made through one instance records that user and the time of
            // construction, not the time of the insert.
            this.dcIns.CommandText = "INSERT INTO CompensatorioProceso_TCL (CodCompensatorioProceso, Periodo, Usuario, FechaCreacion) VALUES ( " + this.Motor.CrearParam(this.dcIns, "CodCompensatorioProceso") + "," + this.Motor.CrearParam(this.dcIns, "Periodo") + "," + this.Motor.Sql.Cadena(this.Motor.Certificado.Usuario) + "," + this.Motor.Sql.Fecha(System.DateTime.Now) + ")";
        }

        /// <summary>
        /// The DataSet, connection and commands are disposed only when disposing is true, but the
        /// references are set to null on both paths before the base class runs its own Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.dsCompensatorioProceso.Dispose();
                this.cnBD.Dispose();
                this.dcDel.Dispose();
                this.dcIns.Dispose();
            }

            this.dsCompensatorioProceso = null;
            this.cnBD = null;
            this.dcDel = null;
            this.dcIns = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each typed accessor casts a DataSet table looked up by name: CargarVinculacionesEliminar
        /// fills CompensatorioEmpleado, CargarVinculaciones fills CompensatorioDerecho, and
        /// CargarHorasEmpleado fills DetalleHorasEmpleado.
        /// </summary>
        public CompensatorioProcesoDs.CompensatorioEmpleadoDataTable TablaCompensatorioEmpleado
        {
            get
            {
                return (CompensatorioProcesoDs.CompensatorioEmpleadoDataTable)this.dsCompensatorioProceso.Tables["CompensatorioEmpleado"];
            }
        }

        public CompensatorioProcesoDs.CompensatorioDerechoDataTable TablaCompensatorioDerecho
        {
            get
            {
                return (CompensatorioProcesoDs.CompensatorioDerechoDataTable)this.dsCompensatorioProceso.Tables["CompensatorioDerecho"];
            }
        }

        public CompensatorioProcesoDs.DetalleHorasEmpleadoDataTable TablaDetalleHorasEmpleado
        {
            get
            {
                return (CompensatorioProcesoDs.DetalleHorasEmpleadoDataTable)this.dsCompensatorioProceso.Tables["DetalleHorasEmpleado"];
            }
        }

        public void Insertar(decimal CodCompensatorioProceso, string Periodo)
        {
            this.Motor.Seguridad.Permiso("CompensatorioProceso", "I");
            // The audit text is built from the arguments; for example, 7 and "P1" give
            // "CodCompensatorioProceso=7, Periodo=P1".
            var Datos = string.Format("CodCompensatorioProceso={0}, Periodo={1}", CodCompensatorioProceso, Periodo);
            this.Motor.ValorParam(this.dcIns, "CodCompensatorioProceso", CodCompensatorioProceso);
            this.Motor.ValorParam(this.dcIns, "Periodo", Periodo);
            this.Motor.EjecutarNoQuery(this.dcIns);
            this.Motor.Auditoria.Pista("CL", "CompensatorioProceso", "I", Datos);
        }

        public void Eliminar(decimal CodCompensatorioProceso)
        {
            this.Motor.Seguridad.Permiso("CompensatorioProceso", "D");
            var datos = string.Format("CodCompensatorioProceso={0}", CodCompensatorioProceso);
            this.Motor.ValorParam(this.dcDel, "CodCompensatorioProceso", CodCompensatorioProceso);
            this.Motor.EjecutarNoQuery(this.dcDel);
            // An empty new-data argument followed by the key text places the removed key in the
            // old-data position of the audit entry.
            this.Motor.Auditoria.Pista("CL", "CompensatorioProceso", "D", "", datos);
        }

        public decimal CodProcesoCompensatorio(string Periodo)
        {
            IDbCommand dcSel;
            using (dcSel = this.Motor.CrearCommand(this.cnBD))
            {
                // Looks up the process code for the Periodo, using 0 as LeerEscalar's default.
                dcSel.CommandText = "SELECT CodCompensatorioProceso FROM CompensatorioProceso_TCL WHERE Periodo = " + this.Motor.CrearParam(dcSel, "Periodo", Periodo);
                // The object cast lets ToString run on whatever LeerEscalar returns, and
                // decimal.Parse then reads that text using the current culture.
                return decimal.Parse(((object)this.Motor.LeerEscalar(dcSel, 0)).ToString());
            } 
        }

        public void CargarVinculacionesEliminar(decimal CodCompensatorioProceso)
        {
            IDbCommand dcSel;
            using (dcSel = this.Motor.CrearCommand(this.cnBD))
            {
                // Fills CompensatorioEmpleado with the NumVinculacion values recorded for the
                // given process.
                dcSel.CommandText = "SELECT NumVinculacion FROM CompensatorioEmpleado_TCL WHERE CodCompensatorioProceso = " + this.Motor.CrearParam(dcSel, "CodCompensatorioProceso", CodCompensatorioProceso);
                this.Motor.CargarDatos(this.TablaCompensatorioEmpleado, dcSel, false);
            } 
        }

        public void CargarVinculaciones(string Periodo)
        {
            IDbCommand dcSel;
            using (dcSel = this.Motor.CrearCommand(this.cnBD))
            {
                // The LEFT JOIN keeps vinculaciones that have no limit row, and the CASE turns a
                // missing limit into 0 in both the output and the comparison; for example, 10
                // registered hours with no limit row is included with LimiteHoras 0, but with a
                // limit of 12 it is excluded.
                dcSel.CommandText = "SELECT v.NumVinculacion, " 
                                        + " CASE WHEN ch.LimiteHoras IS NULL THEN 0 ELSE ch.LimiteHoras END LimiteHoras" 
                                    + " FROM CompensatorioHorasReg_VICL cp, Vinculacion_TPP v" 
                                            + " LEFT JOIN CompensatorioHorasLimite_VICL ch " 
                                            + " ON ch.NumVinculacion = v.NumVinculacion" 
                                    + " WHERE cp.NumVinculacion = v.NumVinculacion" 
                                    + " AND cp.HorasRegistradas > CASE WHEN ch.LimiteHoras IS NULL THEN 0 ELSE ch.LimiteHoras END" 
                                    + " AND cp.Periodo = " + this.Motor.CrearParam(dcSel, "Periodo", Periodo)
                                    + " AND v.CodVinculacionEstado = 1";
                this.Motor.CargarDatos(this.TablaCompensatorioDerecho, dcSel, false);
            } 
        }

        public void CargarHorasEmpleado(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            IDbCommand dcSel;
            using (dcSel = this.Motor.CrearCommand(this.cnBD))
            {
                // Only rows with ClaseConcepto 'VN' and Estado 'R' whose concept belongs to
                // CONCEPT_HORAEXT count, and BETWEEN includes both end dates. A concept with no
                // CompensatorioPrioridad_TCL row gets PrioridadConcepto 99, so it sorts after any
                // concept with a configured priority below 99.
                dcSel.CommandText = "SELECT no.CodConcepto, no.FechaLiquidacion, no.FechaOcurrencia, no.Valor, no.CodActoAdministrativo" 
                                            + ", no.ActoAdministrativoFecha, no.ActoAdministrativoNumero, no.TmpFechaReaj, no.TmpCodNomina, no.Obs" 
                                            + ", CASE WHEN cp.Prioridad IS NULL THEN 99 ELSE cp.Prioridad END PrioridadConcepto" 
                                    + " FROM NovOcasional_TCL no, ColeccionConcepto_TCL cc" 
                                        + " LEFT JOIN CompensatorioPrioridad_TCL cp" 
                                        + " ON cp.CodConcepto = cc.CodConcepto"
                                    + " WHERE no.CodConcepto = cc.CodConcepto" 
                                    + " AND no.NumVinculacion = " + this.Motor.CrearParam(dcSel, "NumVinculacion")
                                    + " AND cc.CodColeccion = 'CONCEPT_HORAEXT'" 
                                    + " AND no.ClaseConcepto = 'VN'"
                                    + " AND no.Estado = 'R'"
                                    + " AND no.FechaOcurrencia BETWEEN " + this.Motor.CrearParam(dcSel, "FechaIni", DbType.DateTime) + " AND " + this.Motor.CrearParam(dcSel, "FechaFin", DbType.DateTime) 
                                    + " ORDER BY PrioridadConcepto";
                // The three placeholders were created without values, so their values are assigned
                // by name once the text is built; the two dates were declared as DbType.DateTime.
                this.Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
                this.Motor.ValorParam(dcSel, "FechaIni", FechaIni);
                this.Motor.ValorParam(dcSel, "FechaFin", FechaFin);
                this.Motor.CargarDatos(this.TablaDetalleHorasEmpleado, dcSel, false);
            } 
        }

        public decimal SecuenciaProcesoCompensatorio()
        {
            IDbCommand dcSel;
            using (dcSel = this.Motor.CrearCommand(this.cnBD))
            {
                // Reads the highest CodCompensatorioProceso over the whole table, with no filter,
                // and parses it the same way as CodProcesoCompensatorio.
                dcSel.CommandText = "SELECT MAX(CodCompensatorioProceso) FROM CompensatorioProceso_TCL";
                return decimal.Parse(((object)this.Motor.LeerEscalar(dcSel, 0)).ToString());
            }
        }
    }
}
