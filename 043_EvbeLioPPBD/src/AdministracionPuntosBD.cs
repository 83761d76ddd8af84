/*
 * Reads and updates employee point records (PuntoEmpleado_TPP), the employment-detail rows they
 * depend on (VinculacionDet_TPP) and the point value stored as the VALPT variable, and writes
 * retroactive-novelty and control rows. Each method builds SQL text around placeholders returned
 * by Motor.CrearParam, then either fills a typed DataSet through Motor.CargarDatos or runs
 * Motor.EjecutarNoQuery or Motor.LeerEscalar. All commands are created on the single connection
 * cnBD. Every loader replaces its DataSet field before filling it, so a DataTable property can
 * only be read after its matching Obtener or Seleccionar call has run. Several updates and inserts
 * record an audit trail through Motor.Auditoria after the statement executes.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    /// <summary>Base de datos de AdministracionPuntosBD</summary>
    public class AdministracionPuntosBD : BaseBD
    {
        #region Comandos
        /// <summary>
        /// Shared connection created once in the constructor. Every command in this class is bound
        /// to it, so all calls on one instance use the same connection.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Replaced by a new command on each call to ObtenerPuntosBonificacion. The other methods
        /// declare a local dcSel that hides this field.
        /// </summary>
        private IDbCommand dcSel;
        /// <summary>
        /// Assigned inside a using block in ObtenerEmpleadoPuntos, so after that call the field
        /// refers to a command that has already been disposed.
        /// </summary>
        private IDbCommand dcSelEmpleadoTipoPunto;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;

        #endregion

        #region DataSet

        /// <summary>Definición de tablas de AdministracionPuntosBD</summary>
        public DataSet dsEmpleadoTipoPunto;
        /// <summary>
        /// Filled by ObtenerEmpleadoPuntos and read through the EmpleadoTipoPunto property, not
        /// through the similarly named dsEmpleadoTipoPunto.
        /// </summary>
        public DataSet dsPuntoEmpleado;
        /// <summary>
        /// Rebuilt by ObtenerVincDetFecha and exposed as VinculacionDetalle.
        /// </summary>
        public DataSet dsVinculacionDet;
        /// <summary>
        /// Rebuilt by ObtenerVinculacionDetMinimaCercana and exposed as DatosEmpleado.
        /// </summary>
        public DataSet dsEmpleadoFechaIni;
        /// <summary>
        /// Rebuilt by ObtenerPuntosPendientesSalario and exposed as PuntosPendientesSalario.
        /// </summary>
        public DataSet dsPuntosPendientesSalario;
        /// <summary>
        /// Rebuilt by SeleccionarInfoEmpleadoVinculacion and exposed as DatosEmpleadoVinculacion.
        /// It stays null until that method runs.
        /// </summary>
        public DataSet dsDatosEmpleadoVinculacion;

        #endregion

        #region Constructor

        /// <summary>Constructor</summary>
        /// <param name="MotorBD">Motor de BD</param>
        public AdministracionPuntosBD(Motor MotorBD) : base(MotorBD)
        {
            // The connection must exist before the commands, because each command is created
            // against cnBD.
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
        }

        #endregion

        #region Operaciones
        /// <summary>
        /// Loads the distinct employee and point-type pairs that still have pending points ('S'),
        /// limited to employees who have at least one detail row with ManejaPuntos = 'S'. Read the
        /// result through EmpleadoTipoPunto.
        /// </summary>
        public void ObtenerEmpleadoPuntos()
        {
            using (dcSelEmpleadoTipoPunto = Motor.CrearCommand(cnBD))
            {
                dsPuntoEmpleado = new PuntoEmpleadoDs();
                // The exists subquery links the employee to the detail rows through
                // vinculacion_tpp. An employee whose details all have ManejaPuntos other than 'S'
                // is left out even when points are pending.
                dcSelEmpleadoTipoPunto.CommandText = " Select distinct pe.CodEmpleado,pe.TipoPunto from PuntoEmpleado_TPP pe where Pe.Pendiente = 'S'  and exists (select * from vinculaciondet_tpp vd, vinculacion_tpp v where v.Numvinculacion = vd. NumVinculacion and v.CodEmpleado = pe.CodEmpleado and  vd.manejapuntos = 'S' )";

                Motor.CargarDatos(this.EmpleadoTipoPunto, dcSelEmpleadoTipoPunto);
            }
        }

        /// <summary>
        /// Loads the pending bonus points (TipoPunto 'B') of one employee, under the same
        /// ManejaPuntos condition. The rows go into dsEmpleadoTipoPunto and are read through the
        /// PuntoEmpleado property.
        /// </summary>
        public void ObtenerPuntosBonificacion(decimal CodEmpleado)
        {
            dcSel = Motor.CrearCommand(cnBD);
            dsEmpleadoTipoPunto = new PuntoEmpleadoDs();
            // CrearParam registers the value on dcSel and returns the placeholder text that is
            // spliced into the SQL, so the employee code is never written into the SQL string
            // itself.
            dcSel.CommandText = " Select pe.CodSubCategoriaPunto,pe.FechaAsignacion,pe.FechaAplicacion,pe.Puntos,pe.Descripcion,"
                                + "pe.Pendiente,pe.FechaActoAdministrativo,pe.NumActoAdministrativo,pe.CodConcepto,pe.TipoPunto,pe.PuntosTotales,pe.CodActoAdministrativo "
                                + "from PuntoEmpleado_TPP pe where pe.codempleado = " + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado)
                                + " and Pe.Pendiente = 'S'  and pe.TipoPunto= 'B'  and exists (select * from vinculaciondet_tpp vd, vinculacion_tpp v where v.Numvinculacion = vd. NumVinculacion and v.CodEmpleado = pe.CodEmpleado and  vd.manejapuntos = 'S' )";
            Motor.CargarDatos(PuntoEmpleado, dcSel);
        }

        /// <summary>
        /// Delegates to Motor.SecuenciaCodigo on column SecuenciaNovPeriodica of NovPeriodica_TCL,
        /// grouped by NumVinculacion and restricted to one concept. Motor.Sql.Cadena turns
        /// CodConcepto into a SQL string literal for that extra condition.
        /// </summary>
        public decimal SecuenciaNovPeriodica(decimal NumVinculacion,string CodConcepto)
        {
            decimal Secuencia = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", NumVinculacion , "CodConcepto = " + Motor.Sql.Cadena(CodConcepto));
            return Secuencia;
        }

        /// <summary>
        /// Returns the earliest application date among the employee's pending salary points
        /// (TipoPunto 'S').
        /// </summary>
        public DateTime ObtenerMenorFechaAplicacion(decimal CodEmpleado)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select min(pe.FechaAplicacion)  "
                                  + "from PuntoEmpleado_TPP pe  "
                                  + "Where pe.CodEmpleado = " + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado)
                                  + " And pe.Pendiente = 'S' And pe.TipoPunto = 'S'";

                // The 01/01/1900 value is passed to LeerEscalar as its default. The result is cast
                // to DateTime, so the scalar must come back as a DateTime.
                return (DateTime)Motor.LeerEscalar(dcSel, Fecha.ParseFecha("01/01/1900"));
            }
        }

        /// <summary>
        /// Returns the latest Fecha among the vinculación's Liquidacion_TCL rows with Estado 'H',
        /// with the same 1900 default as ObtenerMenorFechaAplicacion.
        /// </summary>
        public DateTime MaxFechaLiqHistorica(decimal NumVinculacion)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select MAX(Fecha)  "
                                  + "from Liquidacion_TCL  "
                                  + "Where NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion)
                                  + " And Estado = 'H'";

                return (DateTime)Motor.LeerEscalar(dcSel, Fecha.ParseFecha("01/01/1900"));
            }
        }

        /// <summary>
        /// Marks the employee's salary points as pending again ('N' back to 'S') when they apply
        /// strictly after MenorFechaAplicacion. A point dated the same day as MenorFechaAplicacion
        /// stays 'N'. Unlike the other exists checks, this one matches detail rows by CodEmpleado
        /// directly.
        /// </summary>
        public void ActualizarPuntoEmpleadoSalario(decimal CodEmpleado, DateTime MenorFechaAplicacion)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Update PuntoEmpleado_Tpp PE "
                                  + "Set PE.Pendiente = 'S' "
                                  + "Where PE.CodEmpleado = " + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado)
                                  + " and PE.Pendiente = 'N' "
                                  + " and PE.TipoPunto = 'S' "
                                  + " and PE.FechaAplicacion >" + Motor.CrearParam(dcSel, "FechaAplicacion", DbType.Date)
                                  + " and exists (select * from vinculaciondet_tpp vd where pe.CodEmpleado = vd.CodEmpleado and ManejaPuntos ='S')";
                Motor.ValorParam(dcSel, "FechaAplicacion", MenorFechaAplicacion);
                Motor.EjecutarNoQuery(dcSel);

                // The audit record is built only after the update returns. If EjecutarNoQuery
                // throws, no trail is written.
                var InfoAuditoria = new
                {
                    CodEmpleado = CodEmpleado.ToString(),
                    FechaAplicacion = MenorFechaAplicacion.ToShortDateString()
                };
                var DatosAuditoria = Motor.Auditoria.SerializarObjetoJson(InfoAuditoria);
                Motor.Auditoria.Pista(CodEmpleado, "PP", "AdministracionPuntos", "U", DatosAuditoria);
            }
        }

        /// <summary>
        /// For each date the view FECHAPENDIENTEPUNTOSSUELDO_VPP lists for the employee, sums all
        /// of the employee's salary points applied on or before that date, whatever their Pendiente
        /// flag. This gives cumulative totals, newest first. For example, 10 points on date A and 5
        /// on a later date B give B=15, then A=10.
        /// </summary>
        public void ObtenerPuntosPendientesSalario(decimal CodEmpleado)
        {
            dsPuntosPendientesSalario = new PuntoEmpleadoDs();
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select fp.FechaAplicacion,Sum(pe.Puntos) SumPuntos "
                                 + " from PuntoEmpleado_tpp pe, FECHAPENDIENTEPUNTOSSUELDO_VPP fp "
                                 + " where pe.CodEmpleado= fp.CodEmpleado "
                                 + " and pe.TipoPunto ='S' "
                                 + " and pe.FechaAplicacion <=fp.fechaaplicacion "
                                 + " and fp.CodEmpleado = " + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado)
                                 + " group by fp.FechaAplicacion  order by fp.FechaAplicacion desc ";
                Motor.CargarDatos(PuntosPendientesSalario, dcSel);
            }
        }

        /// <summary>
        /// Loads the vinculación's point-managing detail rows that are in force on Fecha: they
        /// start on or before Fecha and either end on or after it or have no end.
        /// </summary>
        public void ObtenerVincDetFecha(decimal NumVinculacion, DateTime Fecha)
        {
            dsVinculacionDet = new VinculacionDetDs();
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select *  "
                                  + "From vinculaciondet_tpp  "
                                  + "where NumVinculacion= " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion) 
                                  + " and FechaIni <= " + Motor.CrearParam(dcSel, "Fecha", DbType.Date) + " and (FechaFin >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)"
                                  + " and ManejaPuntos = 'S'";

                Motor.ValorParam(dcSel, "Fecha", Fecha);

                Motor.CargarDatos(VinculacionDetalle, dcSel);
            }
        }

        /// <summary>
        /// Works across every vinculación in state 1, not one employee. For each, it returns the
        /// detail rows whose FechaIni equals the earliest start among its point-managing details
        /// that are still open on or after FechaAplicacion. The outer query does not filter on
        /// ManejaPuntos, so every detail sharing that FechaIni is returned.
        /// </summary>
        public void ObtenerVinculacionDetMinimaCercana(DateTime FechaAplicacion)
        {
            dsEmpleadoFechaIni = new PuntoEmpleadoDs();
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select vd.CodEmpleado, vd.NumVinculacion, vd.VinculacionDet,vd.FechaIni  "
                                  + "From vinculaciondet_tpp vd where vd.FechaIni =  "
                                  + "(Select min(Fechaini) from VinculacionDet_tpp vd2 "
                                  + "where vd2.numvinculacion = vd.numvinculacion and ManejaPuntos='S' "
                                  + " and (FechaFin >=" + Motor.CrearParam(dcSel, "FechaAplicacion", DbType.Date) + " or FechaFin is null))"
                                  + " and exists(Select * from vinculacion_tpp v where v.numvinculacion = vd.numvinculacion and v.codvinculacionestado=1 )";

                Motor.ValorParam(dcSel, "FechaAplicacion", FechaAplicacion);

                Motor.CargarDatos(DatosEmpleado, dcSel);
            }
        }

        /// <summary>
        /// Overwrites Basico on one detail row, identified by NumVinculacion and VinculacionDet.
        /// Motor.Sql.Now() puts the database's current-time expression into FechaModificacion. No
        /// audit trail is written here.
        /// </summary>
        public void ActualizarBasicoEnVinculacion(decimal NumVinculacion, decimal VinculacionDet, decimal Basico)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = " Update Vinculaciondet_tpp set Basico = " + Motor.CrearParam(dcSel, "Basico", Basico) + ", FechaModificacion=" + Motor.Sql.Now()
                                  + " Where NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion)
                                  + " and VinculacionDet =" + Motor.CrearParam(dcSel, "VinculacionDet", VinculacionDet);

                Motor.EjecutarNoQuery(dcSel);
            }
        }

        /// <summary>
        /// Closes one detail row: TipoReg becomes 1, and FechaFin and FechaFinLiq both receive the
        /// single FechaFin parameter through NombreParam.
        /// </summary>
        public void ActualizarVinculacionDetalle(decimal NumVinculacion, decimal VinculacionDet, DateTime FechaFin)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = " Update vinculaciondet_tpp"
                                  + "  Set    TipoReg=1, "
                                  + " fechafin =  " + Motor.CrearParam(dcSel, "FechaFin", DbType.Date) + ", fechafinliq =  " + Motor.NombreParam("FechaFin") + ", FechaModificacion=" + Motor.Sql.Now()
                                  + " Where "
                                  + " NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion)
                                  + " and VinculacionDet =" + Motor.CrearParam(dcSel, "VinculacionDet", VinculacionDet);

                Motor.ValorParam(dcSel, "FechaFin", FechaFin);
                Motor.EjecutarNoQuery(dcSel);
            }
        }   
        
        /// <summary>
        /// Closes every detail row of the employee that started before FechaAplicacion, including
        /// rows that were already closed. FechaFin is set to the day before. For example, an
        /// application date on the 15th gives FechaFin on the 14th. Only CodEmpleado and
        /// FechaAplicacion enter the SQL.
        /// </summary>
        public void ActualizarVinculacionDetalleMenor(decimal CodEmpleado, DateTime FechaAplicacion, DateTime FechaIniUltimoRegistro, decimal UltimaVinculacionDet)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                DateTime NuevaFecha = FechaAplicacion.AddDays(-1);
                
                dcSel.CommandText = " update vinculaciondet_tpp"
                                  + "  Set    TipoReg=1, "
                                  + " fechafin =  " + Motor.CrearParam(dcSel, "FechaFin", NuevaFecha) + ", FechaModificacion=" + Motor.Sql.Now()
                                  + " Where "
                                  + " codempleado = " + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado)
                                  +" AND FechaIni <" + Motor.CrearParam(dcSel, "FechaAplicacion", FechaAplicacion);

                Motor.EjecutarNoQuery(dcSel);
            }
        }

        /// <summary>
        /// Uses the same filter as ActualizarVinculacionDetalleMenor, so after that update it reads
        /// back the day-before end date. The scalar is converted to DateTime by formatting and
        /// parsing it with the current culture.
        /// </summary>
        public DateTime FechaFinalRegistroCorte( decimal CodEmpleado, DateTime FechaAplicacion)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select FechaFin From VinculacionDet_Tpp Where " 
                                  + " codempleado = " + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado)
                                  + " AND FechaIni <" + Motor.CrearParam(dcSel, "FechaAplicacion", FechaAplicacion);
                
                var dev = (Motor.LeerEscalar(dcSel, new DateTime(1900, 1, 1)));
                return DateTime.Parse(dev.ToString());
                
            }
        }
        
        /// <summary>
        /// Copies the detail row (NumVinculacion, VinculacionDet) into a new row numbered
        /// NuevoVinculacionDet that starts on FechaIni. It keeps the source's Basico, FechaFin,
        /// TipoReg and FechaIniLiq, sets CodVinculacionNovedad to 2 and Origen to 23, and leaves
        /// FechaFinLiq out of the column list. If the source row does not exist, INSERT…SELECT adds
        /// nothing, but the audit trail is still written.
        /// </summary>
        public void InsertarVinculacionDetalle(decimal NumVinculacion, DateTime FechaIni, decimal NuevoVinculacionDet, decimal VinculacionDet)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = " Insert into VINCULACIONDET_TPP (CodEmpleado,Numvinculacion,VinculacionDet,CodDedicacionLaboral,CodCentroCosto,CodDependencia,ManejaPuntos,CodArea,CodCiudadUbicacionLaboral,RealVinculacionDet,CodVinculacionTipo,FechaCreacion,Usuario,FechaIni,FechaFin,CodEsquema,CodNivelContratacion,CodFrecuencia,HorasTrab,CodTurno,CodGrupoRiesgo,CodCargoEmpresa,Basico,TipoReg,CodVinculacionNovedad,FechaActoAdministrativo,NumeroActoAdministrativo,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodSucursal, Grado,FechaIniLiq, CodActoAdministrativo, Origen)"
                                + " Select CodEmpleado,Numvinculacion, " + Motor.CrearParam(dcSel, "NuevoVinculacionDet", NuevoVinculacionDet) + " ,CodDedicacionLaboral,CodCentroCosto,CodDependencia,ManejaPuntos,CodArea,CodCiudadUbicacionLaboral,RealVinculacionDet,CodVinculacionTipo,FechaCreacion,Usuario, "
                                + Motor.CrearParam(dcSel, "FechaIni", DbType.Date) + ",FechaFin,CodEsquema,CodNivelContratacion,CodFrecuencia,HorasTrab,CodTurno,CodGrupoRiesgo,CodCargoEmpresa,Basico,TipoReg,2,FechaActoAdministrativo,NumeroActoAdministrativo,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodSucursal,Grado,FechaIniLiq,CodActoAdministrativo,23 "
                                + " From VINCULACIONDET_TPP "
                                + " Where NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion) + " And VinculacionDet = " + Motor.CrearParam(dcSel, "VinculacionDet", VinculacionDet) + "";


                Motor.ValorParam(dcSel, "FechaIni", FechaIni);
                Motor.EjecutarNoQuery(dcSel);

                var InfoAuditoria = new
                {
                    Accion = "Cambiar Valor Punto",
                    NumVinculacion = NumVinculacion.ToString(),
                    VinculacionDet = VinculacionDet.ToString(),
                    NuevoVinculacionDet = NuevoVinculacionDet.ToString(),
                    NuevaFechaIni = FechaIni.ToShortDateString()
                };
                var DatosAuditoria = Motor.Auditoria.SerializarObjetoJson(InfoAuditoria);
                // The trail is keyed by NumVinculacion with action "I".
                Motor.Auditoria.Pista(NumVinculacion, "PP", "AdministracionPuntos", "I", DatosAuditoria);
            }
        }

        /// <summary>
        /// Differs from the other overload in argument order and in what it copies. The new row
        /// gets NuevoBasico, uses NuevoFechaIni for both FechaIni and FechaIniLiq, and copies the
        /// source FechaFin into both FechaFin and FechaFinLiq. Because the two overloads are told
        /// apart only by parameter types, swapping arguments can silently pick the other one.
        /// </summary>
        public void InsertarVinculacionDetalle(decimal NumVinculacion, decimal VinculacionDet, decimal NuevoVinculacionDet, DateTime NuevoFechaIni, decimal NuevoBasico)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = " Insert into VINCULACIONDET_TPP (CodEmpleado,Numvinculacion,VinculacionDet,CodDedicacionLaboral,CodCentroCosto,CodDependencia,ManejaPuntos,CodArea,CodCiudadUbicacionLaboral,RealVinculacionDet,CodVinculacionTipo,FechaCreacion,Usuario,FechaIni,FechaFin,CodEsquema,CodNivelContratacion,CodFrecuencia,HorasTrab,CodTurno,CodGrupoRiesgo,CodCargoEmpresa,Basico,TipoReg,CodVinculacionNovedad,FechaActoAdministrativo,NumeroActoAdministrativo,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodSucursal, Grado,FechaIniLiq, FechaFinLiq, CodActoAdministrativo, Origen)"
                                + " Select CodEmpleado,Numvinculacion, " + Motor.CrearParam(dcSel, "NuevoVinculacionDet", NuevoVinculacionDet) + " ,CodDedicacionLaboral,CodCentroCosto,CodDependencia,ManejaPuntos,CodArea,CodCiudadUbicacionLaboral,RealVinculacionDet,CodVinculacionTipo,FechaCreacion,Usuario, "
                                + Motor.CrearParam(dcSel, "NuevoFechaIni", DbType.Date) + ",FechaFin,CodEsquema,CodNivelContratacion,CodFrecuencia,HorasTrab,CodTurno,CodGrupoRiesgo,CodCargoEmpresa," + Motor.CrearParam(dcSel, "NuevoBasico", NuevoBasico) + ", TipoReg ,2,FechaActoAdministrativo,NumeroActoAdministrativo,CodSituacionLaboral,CodEncargo,BasicoEncargo,CodSucursal,Grado,"+Motor.NombreParam("NuevoFechaIni")+",FechaFin, CodActoAdministrativo,23"
                                + " From VINCULACIONDET_TPP "
                                + " Where NumVinculacion = " + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion) + " And VinculacionDet = " + Motor.CrearParam(dcSel, "VinculacionDet", VinculacionDet) + "";


                Motor.ValorParam(dcSel, "NuevoFechaIni", NuevoFechaIni);
                Motor.EjecutarNoQuery(dcSel);

                var InfoAuditoria = new
                {
                    Accion = "Aplicar Nuevos Puntos",
                    NumVinculacion = NumVinculacion.ToString(),
                    VinculacionDetOld = VinculacionDet.ToString(),
                    VinculacionDetNew = NuevoVinculacionDet.ToString(),
                    FechaIniNew = NuevoFechaIni.ToShortDateString(),
                    BasicoNew = NuevoBasico.ToString()

                };

                var DatosAuditoria = Motor.Auditoria.SerializarObjetoJson(InfoAuditoria);
                Motor.Auditoria.Pista(NumVinculacion, "PP", "AdministracionPuntos", "I", DatosAuditoria);
            }
        }

        /// <summary>
        /// Inserts one retroactive-novelty row for the vinculación. The two date parameters are
        /// declared as DbType.Date and receive their values just before execution.
        /// </summary>
        public void InsertarNovRetroactivo(decimal NumVinculacion, decimal SecuenciaNovRetroactivo, DateTime FechaIni, DateTime FechaFin, string Estado)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "insert into novretroactivo_tcl(NUMVINCULACION,SECUENCIANOVRETROACTIVO,FECHAINI,FECHAFIN,ESTADO) values ( "
                                  + Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion) + ","
                                  + Motor.CrearParam(dcSel, "SecuenciaNovRetroactivo", SecuenciaNovRetroactivo) + ","
                                  + Motor.CrearParam(dcSel, "FechaIni", DbType.Date) + ","
                                  + Motor.CrearParam(dcSel, "FechaFin", DbType.Date) + ","
                                  + Motor.CrearParam(dcSel, "Estado", Estado) + ")";

                Motor.ValorParam(dcSel, "FechaIni", FechaIni);
                Motor.ValorParam(dcSel, "FechaFin", FechaFin);
                Motor.EjecutarNoQuery(dcSel);
            }
        }
        
        /// <summary>
        /// Clears the pending flag ('S' to 'N') only for the employee's points of the given type
        /// whose FechaAplicacion equals the given date exactly. ActualizarPuntoEmpleadoSalario and
        /// ActualizarPuntoEmpleado set it back to 'S'.
        /// </summary>
        public void ActualizarPendientePuntoEmpleado(decimal CodEmpleado, DateTime FechaAplicacion, string TipoPunto)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Update PuntoEmpleado_TPP pe set Pe.Pendiente ='N' Where pe.CodEmpleado = " + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado) + " and   Pe.TipoPunto = "
                                  + Motor.CrearParam(dcSel, "TipoPunto", TipoPunto) + " and " + " Pe.FechaAplicacion =" + Motor.CrearParam(dcSel, "FechaAplicacion", FechaAplicacion) + " and " + " pe.Pendiente ='S'";
                Motor.EjecutarNoQuery(dcSel);
                var InfoAuditoria = new
                {
                    CodEmpleado = CodEmpleado.ToString(),
                    FechaAplicacion = FechaAplicacion.ToShortDateString(),
                    TipoPunto = TipoPunto
                };
                var DatosAuditoria = Motor.Auditoria.SerializarObjetoJson(InfoAuditoria);
                Motor.Auditoria.Pista(CodEmpleado, "PP", "AdministracionPuntos", "U", DatosAuditoria);
            }
        }

        /// <summary>
        /// Writes one row to ControlAplicarPuntos_TPP with the values as given. Nothing is updated
        /// and no audit trail is written.
        /// </summary>
        public void InsertarControlAplicarPuntos(decimal CodEmpleado, string TipoPunto, DateTime FechaAplicacion, decimal ValorPunto, string Accion)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = " Insert into ControlAplicarPuntos_TPP (CodEmpleado,TipoPunto,FechaAplicacion,ValorPunto,Accion) values (" 
                + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado) + ","
                + Motor.CrearParam(dcSel, "TipoPunto", TipoPunto) + ","
                + Motor.CrearParam(dcSel, "FechaAplicacion", FechaAplicacion) + ","
                + Motor.CrearParam(dcSel, "ValorPunto", ValorPunto) + ","
                +Motor.CrearParam(dcSel, "Accion", Accion) + ")";
                Motor.EjecutarNoQuery(dcSel);
            }
        }

        /// <summary>
        /// Returns the employee's vinculación in state 1 that has at least one point-managing
        /// detail row. The LeerEscalar default of 0 passes through Convert.ToDecimal, so the method
        /// returns 0 in that case.
        /// </summary>
        public decimal ObtenerNumVinculacion(decimal CodEmpleado)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select NumVinculacion from Vinculacion_Tpp v  where v.CodEmpleado = " 
                                    + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado) 
                                    + " And v.CodVinculacionEstado = 1 "
                                    + " And exists (Select * from VinculacionDet_tpp vd where vd.NumVinculacion = v.NumVinculacion "
                                    + " and vd.ManejaPuntos = 'S')";
                return Convert.ToDecimal(Motor.LeerEscalar(dcSel,0));
            }
        }
        #endregion

        #region DataTable
        /// <summary>
        /// Reads dsPuntoEmpleado, which stays null until ObtenerEmpleadoPuntos runs. Reading the
        /// property earlier throws NullReferenceException.
        /// </summary>
        public DataTable EmpleadoTipoPunto
        {
            get { return dsPuntoEmpleado.Tables["EmpleadoTipoPunto"]; }
        }
        /// <summary>
        /// Reads dsEmpleadoTipoPunto, which is filled by ObtenerPuntosBonificacion.
        /// </summary>
        public DataTable PuntoEmpleado
        {
            get { return dsEmpleadoTipoPunto.Tables["PuntoEmpleado_TPP"]; }
        }

        /// <summary>
        /// Valid only after ObtenerVincDetFecha.
        /// </summary>
        public DataTable VinculacionDetalle
        {
            get { return dsVinculacionDet.Tables["VinculacionDet_TPP"]; }
        }

        /// <summary>
        /// Valid only after ObtenerPuntosPendientesSalario.
        /// </summary>
        public DataTable PuntosPendientesSalario
        {
            get { return dsPuntosPendientesSalario.Tables["PuntosPendientesSalario"]; }
        }

        /// <summary>
        /// Valid only after ObtenerVinculacionDetMinimaCercana.
        /// </summary>
        public DataTable DatosEmpleado
        {
            get { return dsEmpleadoFechaIni.Tables["DatosEmpleado"]; }
        }

        /// <summary>
        /// Valid only after SeleccionarInfoEmpleadoVinculacion.
        /// </summary>
        public DataTable DatosEmpleadoVinculacion
        {
            get { return dsDatosEmpleadoVinculacion.Tables["DatosEmpleadoVinculacion"]; }
        }
        #endregion

        #region Variables Empresa
        /// <summary>
        /// Reads the start date and value of the open VALPT row (FechaFin null) into the ref
        /// arguments. If no row matches, the caller's values are left unchanged, so they act as
        /// defaults. Only the first row read is used, and a null column makes the cast throw.
        /// </summary>
        public void ObtenerUltimosValores(ref DateTime FechaIni,ref decimal Valor)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select FechaIni, Valor from VariableEsquema_tcl " +
                                    " where CodVariable = 'VALPT' " +
                                    " and Fechafin is null";

                try
                {
                    // Opens the shared connection explicitly because a data reader needs an open
                    // connection. The finally block closes it even if reading fails.
                    cnBD.Open();
                    IDataReader dr;
                    using (dr = Motor.CrearDataReader(dcSel))
                    {
                        if (dr.Read())
                        {
                            FechaIni = (DateTime)dr["FechaIni"];
                            Valor = (decimal)dr["Valor"];
                        }
                    }
                    dr.Close();
                }
                finally
                {
                    cnBD.Close();
                }
            }
        }
        /// <summary>
        /// Ends the open VALPT row on the day before FechaFin. For example, a new value starting on
        /// the 1st closes the old one on the last day of the previous month. Call this before
        /// InsertarVariableEsquema: this update matches every VALPT row with no FechaFin, and the
        /// insert does not set FechaFin.
        /// </summary>
        public void ActualizarFechaFinVariableEsquema(DateTime FechaFin)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                FechaFin = FechaFin.AddDays(-1);
                dcSel.CommandText = "Update VariableEsquema_TCL set FechaFin = " + Motor.CrearParam(dcSel, "FechaFin", FechaFin) +
                                    " Where CodVariable = 'VALPT' " +
                                    "And FechaFin is null";
                Motor.EjecutarNoQuery(dcSel);
            }
        }

        /// <summary>
        /// Adds a VALPT row starting on FechaIni with the given Valor and Secuencia. The audit call
        /// uses the Pista overload without a record key, under module "CL".
        /// </summary>
        public void InsertarVariableEsquema(DateTime FechaIni, decimal Valor, decimal Secuencia)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Insert into VariableEsquema_TCL (FechaIni, CodVariable, Valor, secuencia) Values (" + Motor.CrearParam(dcSel, "FechaIni", FechaIni) +
                                    ",'VALPT'," + Motor.CrearParam(dcSel, "Valor", Valor) + "," + Motor.CrearParam(dcSel, "Secuencia", Secuencia) + ")";

                Motor.EjecutarNoQuery(dcSel);

                var InfoAuditoria = new
                {
                    Accion = "Cambiar Valor Punto",
                    NuevaFechaIni = FechaIni.ToShortDateString(),
                    NuevoValor = Valor.ToString(),
                    NuevaSecuencia = Secuencia.ToString()

                };

                var DatosAuditoria = Motor.Auditoria.SerializarObjetoJson(InfoAuditoria);
                Motor.Auditoria.Pista("CL", "VariableEsquema", "I", DatosAuditoria);

            }
        }

        /// <summary>
        /// Loads the vinculación's detail rows that start strictly after Fecha and strictly before
        /// FechaAnt. FechaAnt is the upper bound, so no rows come back unless Fecha is earlier than
        /// FechaAnt.
        /// </summary>
        public void SeleccionarInfoEmpleadoVinculacion(decimal NumVinculacion, DateTime Fecha, DateTime FechaAnt)
        {
            dsDatosEmpleadoVinculacion = new PuntoEmpleadoDs();
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select  NumVinculacion,VinculacionDet,FechaIni,HorasTrab,Basico " +
                                    "From VinculacionDet_TPP Where NumVinculacion = " +Motor.CrearParam(dcSel, "NumVinculacion", NumVinculacion) + 
                                    " and     FechaIni > " + Motor.CrearParam(dcSel, "Fecha", Fecha) + 
                                    " and     FechaIni < " + Motor.CrearParam(dcSel, "FechaAnt", FechaAnt);

                Motor.CargarDatos(DatosEmpleadoVinculacion, dcSel);
            }
        }

        /// <summary>
        /// Sets Pendiente to 'S' on the employee's salary points dated on the latest
        /// FechaAplicacion at or before Fecha. That latest date is taken from all of the employee's
        /// points, not only salary ones. If it belongs only to a bonus row, no salary row matches
        /// and nothing changes.
        /// </summary>
        public void ActualizarPuntoEmpleado(decimal CodEmpleado, DateTime Fecha)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "update PuntoEmpleado_TPP pe " +
                                    "Set pe.Pendiente = 'S' " +
                                    "Where pe.CodEmpleado = " + Motor.CrearParam(dcSel, "CodEmpleado", CodEmpleado) + 
                                    " and pe.TipoPunto = 'S' and pe.FechaAplicacion= (Select max(pe2.FechaAplicacion) from PuntoEmpleado_TPP pe2 where pe2.CodEmpleado =pe.CodEmpleado and pe2.FechaAplicacion <=" + Motor.CrearParam(dcSel, "Fecha", Fecha) + ")";
                Motor.EjecutarNoQuery(dcSel);
            }
        }

        /// <summary>
        /// Returns the VALPT value in force on FechaAplicacion: the start date is on or before it,
        /// and the end date is on or after it or empty. The LeerEscalar default of 0 parses to 0.
        /// </summary>
        public decimal ObtenerValorPunto(DateTime FechaAplicacion)
        {
            using (var dcSel = Motor.CrearCommand(cnBD))
            {
                dcSel.CommandText = "Select Valor from VariableEsquema_tcl Where CodVariable = 'VALPT' " +
                                    " and fechaini <=" + Motor.CrearParam(dcSel, "FechaAplicacion", DbType.Date) + " and (fechafin >=" + Motor.NombreParam("FechaAplicacion") + " or FechaFin is null)";

                Motor.ValorParam(dcSel, "FechaAplicacion", FechaAplicacion);
                return decimal.Parse(Motor.LeerEscalar(dcSel,0).ToString());
            }
        }

        #endregion

    }
}
