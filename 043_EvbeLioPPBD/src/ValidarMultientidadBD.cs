/*
 * Reads entities, connections and employee employment records through a PPContexto built from the
 * Motor handed to the base class, and wraps a database transaction on that same context.
 * Employment queries join Vinculacion_MPP to VinculacionDet_MPP on NUMVINCULACION, keep only
 * details with a FECHAINI, and project rows into EmpleadoEntidadActiva. Every query runs at once
 * through ToList or FirstOrDefault. IniciarTransaccion opens the transaction, and then
 * ConfirmarTransaccion or CancelarTransaccion ends it, disposes it and clears the Transaction
 * property.
 */
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System.Data.Entity;
using Conexion_MH = EvbeLio.HG.Modelo.Conexion_MH;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Holds one PPContexto for its whole lifetime, so callers must dispose the instance to release
    /// it.
    /// </summary>
    public class ValidarMultientidadBD : BaseBD
    {
        /// <summary>
        /// Created in the constructor and set to null in Dispose, so any query made after Dispose
        /// throws NullReferenceException.
        /// </summary>
        private PPContexto _contexto;
        /// <summary>
        /// Null while no transaction is open; the three transaction methods set it and clear it.
        /// </summary>
        public System.Data.Entity.DbContextTransaction Transaction { get; set; }
        public ValidarMultientidadBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new PPContexto(Motor);
        }

        /// <summary>
        /// The context is disposed only on an explicit dispose, but the reference is always nulled
        /// before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }

        public List<Entidad_MH> SeleccionarEntidades()
        {
            // Only the exact value "S" excludes an entity; "N", "s" or any other value keeps it.
            return _contexto.Entidad_MH.Where(x => x.IGNORARALCONSOLIDAR != "S").ToList();
        }

        public Conexion_MH SeleccionarConexion(string codConexion)
        {
            // Returns null when no connection has that code.
            return _contexto.Conexion_MH.FirstOrDefault(x => x.CODCONEXION == codConexion);
        }

        public List<Conexion_MH> SeleccionarConexiones()
        {
            return _contexto.Conexion_MH.ToList();
        }

        /// <summary>
        /// Returns the first row whose vinculación has state 1 and whose detail has TIPOREG 2. No
        /// order is applied, so if several details match, the database decides which one comes
        /// back; returns null when none match.
        /// </summary>
        public EmpleadoEntidadActiva VinculacionActiva(decimal codEmpleado)
        {
            var lista = from vinculacion in _contexto.Vinculacion_MPP
                        join vinculaciondet in _contexto.VinculacionDet_MPP
                        on vinculacion.NUMVINCULACION equals vinculaciondet.NUMVINCULACION
                        where vinculacion.CODEMPLEADO == codEmpleado && vinculacion.CODVINCULACIONESTADO==1//Vinculación activa
                        && vinculaciondet.TIPOREG==2 && vinculaciondet.FECHAINI.HasValue//cambio de situacion laboral
                        select new EmpleadoEntidadActiva
                        {
                            CODSITUACIONLABORAL=vinculaciondet.CODSITUACIONLABORAL,
                            FECHAINGRESOEMPRESA=vinculacion.FECHAINGRESOEMPRESA,
                            RETIROFECHA=vinculacion.RETIROFECHA,
                            NUMVINCULACION=vinculacion.NUMVINCULACION,
                            CODCONTINUIDADMOTIVO=vinculacion.CODCONTINUIDADMOTIVO,
                            CODEMPRESACONTINUIDAD=vinculacion.CODEMPRESACONTINUIDAD,
                            CONTINUIDADFECHA=vinculacion.CONTINUIDADFECHA,
                            CONTINUIDADEMPRESA=vinculacion.CONTINUIDADEMPRESA,
                            CODNIVELCONTRATACION=vinculaciondet.CODNIVELCONTRATACION,
                            POSESIONFECHA=vinculacion.POSESIONFECHA,
                            FECHAINI=vinculaciondet.FECHAINI.Value
                        };
            return lista.FirstOrDefault();
            
        }

        /// <summary>
        /// Unlike VinculacionActiva, this ignores the vinculación state and also accepts TIPOREG 1.
        /// Sorting by FECHAINI descending picks the latest detail: of two matches, the one with the
        /// later FECHAINI is returned, whichever vinculación it belongs to.
        /// </summary>
        public EmpleadoEntidadActiva UltimaVinculacion(decimal codEmpleado)
        {
            // Used inside the query, where Contains becomes an IN test on TIPOREG.
            var lisTiporeg = new List<decimal> { 1, 2 };
            var lista = from vinculacion in _contexto.Vinculacion_MPP
                        join vinculaciondet in _contexto.VinculacionDet_MPP
                        on vinculacion.NUMVINCULACION equals vinculaciondet.NUMVINCULACION
                        where vinculacion.CODEMPLEADO == codEmpleado && lisTiporeg.Contains((decimal)vinculaciondet.TIPOREG)
                        && vinculaciondet.FECHAINI.HasValue//cambio de situacion laboral
                        select new EmpleadoEntidadActiva
                        {
                            CODSITUACIONLABORAL = vinculaciondet.CODSITUACIONLABORAL,
                            FECHAINGRESOEMPRESA = vinculacion.FECHAINGRESOEMPRESA,
                            RETIROFECHA = vinculacion.RETIROFECHA,
                            NUMVINCULACION = vinculacion.NUMVINCULACION,
                            CODCONTINUIDADMOTIVO = vinculacion.CODCONTINUIDADMOTIVO,
                            CODEMPRESACONTINUIDAD = vinculacion.CODEMPRESACONTINUIDAD,
                            CONTINUIDADFECHA = vinculacion.CONTINUIDADFECHA,
                            CONTINUIDADEMPRESA = vinculacion.CONTINUIDADEMPRESA,
                            CODNIVELCONTRATACION = vinculaciondet.CODNIVELCONTRATACION,
                            POSESIONFECHA = vinculacion.POSESIONFECHA,
                            FECHAINI = vinculaciondet.FECHAINI.Value
                        };
            return lista.OrderByDescending(x => x.FECHAINI).FirstOrDefault();
            
        }
        /// <summary>
        /// Returns every matching detail row for every listed employee, not one row per employee.
        /// Each row is tagged with the given codEntidad and entidad. An empty list yields an empty
        /// result.
        /// </summary>
        public List<EmpleadoEntidadActiva> ListaUltimaVinculacion(List<decimal> listaCodEmpelado, decimal codEntidad, string entidad)
        {
            var lisTiporeg = new List<decimal> { 1, 2 };
            // Projects to an anonymous type so the database query returns only plain column
            // values.
            var lista = from vinculacion in _contexto.Vinculacion_MPP
                        join vinculaciondet in _contexto.VinculacionDet_MPP
                        on vinculacion.NUMVINCULACION equals vinculaciondet.NUMVINCULACION
                        where listaCodEmpelado.Contains(vinculacion.CODEMPLEADO) && lisTiporeg.Contains((decimal)vinculaciondet.TIPOREG)
                        && vinculaciondet.FECHAINI.HasValue//cambio de situacion laboral
                        select new
                        {
                            CODSITUACIONLABORAL = vinculaciondet.CODSITUACIONLABORAL,
                            FECHAINGRESOEMPRESA = vinculacion.FECHAINGRESOEMPRESA,
                            RETIROFECHA = vinculacion.RETIROFECHA,
                            NUMVINCULACION = vinculacion.NUMVINCULACION,
                            CODCONTINUIDADMOTIVO = vinculacion.CODCONTINUIDADMOTIVO,
                            CODEMPRESACONTINUIDAD = vinculacion.CODEMPRESACONTINUIDAD,
                            CONTINUIDADFECHA = vinculacion.CONTINUIDADFECHA,
                            CONTINUIDADEMPRESA = vinculacion.CONTINUIDADEMPRESA,
                            CODNIVELCONTRATACION = vinculaciondet.CODNIVELCONTRATACION,
                            POSESIONFECHA = vinculacion.POSESIONFECHA,
                            FECHAINI = vinculaciondet.FECHAINI.Value,
                            CODEMPLEADO=vinculacion.CODEMPLEADO,
                            RETIROCONFIRMADO=vinculacion.RETIROCONFIRMADO,
                            CODCALENDARIO=vinculacion.CODCALENDARIO
                        };
            // ToList runs the query first, so this second projection works in memory: it adds the
            // caller's entity values and turns RETIROCONFIRMADO into a string for each row.
            return lista.ToList().Select(v => new EmpleadoEntidadActiva
            {
                CODSITUACIONLABORAL = v.CODSITUACIONLABORAL,
                FECHAINGRESOEMPRESA = v.FECHAINGRESOEMPRESA,
                RETIROFECHA = v.RETIROFECHA,
                NUMVINCULACION = v.NUMVINCULACION,
                CODCONTINUIDADMOTIVO = v.CODCONTINUIDADMOTIVO,
                CODEMPRESACONTINUIDAD = v.CODEMPRESACONTINUIDAD,
                CONTINUIDADFECHA = v.CONTINUIDADFECHA,
                CONTINUIDADEMPRESA = v.CONTINUIDADEMPRESA,
                CODNIVELCONTRATACION = v.CODNIVELCONTRATACION,
                POSESIONFECHA = v.POSESIONFECHA,
                FECHAINI = v.FECHAINI,
                ENTIDAD = entidad,
                CODENTIDAD = codEntidad,
                CODEMPLEADO = v.CODEMPLEADO,
                RETIROCONFIRMADO = v.RETIROCONFIRMADO.ToString(),
                CODCALENDARIO=v.CODCALENDARIO

            }).ToList();
            
        }
        public Entidad_MH SeleccionarEntidad(decimal codEntidad)
        {
            // Returns null when no entity has that code.
            return _contexto.Entidad_MH.FirstOrDefault(x => x.CODENTIDAD == codEntidad);
        }

        public void IniciarTransaccion()
        {
            // Later commands on this context run inside the new transaction until it is confirmed
            // or cancelled.
            Transaction = _contexto.Database.BeginTransaction();
        }

        public void ConfirmarTransaccion()
        {
            // The null checks make this a no-op when no transaction was started. After the commit,
            // the transaction is disposed and cleared so IniciarTransaccion can open a new one.
            Transaction?.Commit();
            Transaction?.Dispose();
            Transaction = null;
        }

        public void CancelarTransaccion()
        {
            // Rolls back everything done on this context since IniciarTransaccion. Like
            // ConfirmarTransaccion, it does nothing when no transaction is open.
            Transaction?.Rollback();
            Transaction?.Dispose();
            Transaction = null;
        }
    }
}
