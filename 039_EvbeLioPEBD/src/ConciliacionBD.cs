using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD.Contexto;
using FendaNo.Modelo.PE;
using TipoCasoXModelo_MPE = EvbeLio.PE.Modelo.TipoCasoXModelo_MPE;


namespace EvbeLio.PE.BD
{
    public class ConciliacionBD : BaseBD
    {
        public PESancionMoraContexto _contexto { get; set; }
        public ConciliacionBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new PESancionMoraContexto(MotorBD);
        }

        /// <summary>
        /// Crea una conciliación y un proceso inicial dentro de una transacción.
        /// </summary>
        /// <param name="modelo">Modelo de la conciliación a crear.</param>
        /// <param name="procesoInicial">Modelo del proceso inicial.</param>
        /// <param name="usuario">Usuario que realiza la operación.</param>
        public void CrearConciliacion(Conciliacion_MPE modelo, ProcesoConciliacion_MPE procesoInicial, string usuario)
        {
            // Every insert below runs inside this one transaction, so any failure rolls back the
            // conciliation, its assignment and its first process together.
            using (var transaction = _contexto.Database.BeginTransaction())
            {
                try
                {
                    // Both codes are reserved before any row is written.
                    decimal codConciliacion = ObtenerConsecutivo<Conciliacion_MPE>(_contexto, x => x.CODCONCILIACION, true);
                    decimal codProceso = ObtenerConsecutivo<ProcesoConciliacion_MPE>(_contexto, x => x.CODPROCESO, true);

                    Insertar(modelo, codConciliacion);

                    // This must stay after Insertar, because Insertar is what assigns
                    // modelo.CODCONCILIACION.
                    procesoInicial.CODCONCILIACION = modelo.CODCONCILIACION;
                    
                    // The first assignment always uses code 1. The model's USUARIO is recorded as
                    // the user, and the operating user is recorded as the one who assigns.
                    GuardarConciliacionAsignacionDte(modelo.CODCONCILIACION, decimal.One, modelo.USUARIO, usuario);

                    InsertarProcesoConciliacion(procesoInicial, usuario, codProceso);

                    transaction.Commit();
                }
                catch (Exception)
                {
                    transaction.Rollback();
                    throw new ApplicationException("Tuvimos unos inconvenientes con el formato del documento, por favor revisar que todos los campos estén correctos el documento o de lo contrario consulte con su proveedor.");
                }
            }
        }
        /// <summary>
        /// Inserta una nueva conciliación en el contexto de base de datos.
        /// </summary>
        /// <param name="modelo">Modelo de la conciliación.</param>
        /// <param name="codConciliacion">Código único de conciliación (opcional).</param>
        private void Insertar(Conciliacion_MPE modelo, decimal? codConciliacion = null)
        {
            // When no code is passed, a new consecutive is taken here. Every new conciliation
            // starts in state 2, stamped with the server's local time.
            modelo.CODCONCILIACION = codConciliacion ?? ObtenerConsecutivo<Conciliacion_MPE>(_contexto, x => x.CODCONCILIACION, true);
            modelo.FECHAESTADO = DateTime.Now;
            modelo.CODESTADOCONCILIACION = 2;
            _contexto.Conciliacion_MPE.Add(modelo);
            // Saving right away writes the row. When called from CrearConciliacion, it only
            // becomes permanent on Commit.
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Guarda o actualiza la asignación de una conciliación para un DTE.
        /// </summary>
        /// <param name="codConciliacion">Código de la conciliación.</param>
        /// <param name="codAsignacion">Código de la asignación.</param>
        /// <param name="usuario">Usuario que realiza la operación.</param>
        /// <param name="usuarioAsigna">Usuario que asigna la conciliación.</param>
        private void GuardarConciliacionAsignacionDte(decimal codConciliacion, decimal codAsignacion, string usuario, string usuarioAsigna)
        {
            // An assignment is identified by the pair of conciliation code and assignment code. An
            // existing pair is updated, and a new pair is inserted.
            var ModeloAsignacion = _contexto.ConciliacionAsigDet_MPE
                .FirstOrDefault(x => x.CODCONCILIACION == codConciliacion && x.CODCONCILIACIONASIG == codAsignacion);

            if (ModeloAsignacion != null)
                ActualizarConciliacionAsignacionDte(codConciliacion, codAsignacion, usuario, usuarioAsigna);
            else
                InsertarConciliacionAsignacionDte(codConciliacion, codAsignacion, usuario, usuarioAsigna);
        }
        /// <summary>
        /// Inserta un nuevo proceso de conciliación en el contexto de base de datos.
        /// </summary>
        /// <param name="proceso">Modelo del proceso de conciliación.</param>
        /// <param name="usuario">Usuario que realiza la operación.</param>
        /// <param name="codProceso">Código único del proceso (opcional).</param>
        private void InsertarProcesoConciliacion(ProcesoConciliacion_MPE proceso, string usuario, decimal? codProceso = null)
        {
            // USUARIO and FECHA are always overwritten here, whatever the model carried in.
            proceso.CODPROCESO = codProceso ?? ObtenerConsecutivo<ProcesoConciliacion_MPE>(_contexto, x => x.CODPROCESO, true);
            proceso.FECHA = DateTime.Now;
            proceso.USUARIO = usuario;

            _contexto.ProcesoConciliacion_MPE.Add(proceso);
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Actualiza una asignación existente de conciliación para un DTE en el contexto de base de datos.
        /// </summary>
        /// <param name="codConciliacion">Código de la conciliación.</param>
        /// <param name="codAsignacion">Código de la asignación.</param>
        /// <param name="usuario">Usuario que realiza la operación.</param>
        /// <param name="usuarioAsigna">Usuario que asigna la conciliación.</param>
        public void ActualizarConciliacionAsignacionDte(decimal codConciliacion, decimal codAsignacion, string usuario, string usuarioAsigna)
        {
            // The caller must make sure the pair exists. If nothing matches, the null result
            // throws on the next line.
            var ModeloAsignacion = _contexto.ConciliacionAsigDet_MPE
                .FirstOrDefault(x => x.CODCONCILIACION == codConciliacion && x.CODCONCILIACIONASIG == codAsignacion);

            ModeloAsignacion.FECHA = DateTime.Now;
            ModeloAsignacion.USUARIO = usuario;
            ModeloAsignacion.USUARIOASIGNA = usuarioAsigna;
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Inserta una nueva asignación de conciliación para un DTE en el contexto de base de datos.
        /// </summary>
        /// <param name="codConciliacion">Código de la conciliación.</param>
        /// <param name="codAsignacion">Código de la asignación.</param>
        /// <param name="usuario">Usuario que realiza la operación.</param>
        /// <param name="usuarioAsigna">Usuario que asigna la conciliación.</param>
        public void InsertarConciliacionAsignacionDte(decimal codConciliacion, decimal codAsignacion, string usuario, string usuarioAsigna)
        {
            // This method does not check for an existing row with the same pair. The check happens
            // only in GuardarConciliacionAsignacionDte.
            var asignado = new ConciliacionAsigDet_MPE
            {
                CODCONCILIACION = codConciliacion,
                CODCONCILIACIONASIG = codAsignacion,
                USUARIO = usuario,
                FECHA = DateTime.Now,
                USUARIOASIGNA = usuarioAsigna
            };
            _contexto.ConciliacionAsigDet_MPE.Add(asignado);
            _contexto.SaveChanges();
        }
        /// <summary>
        /// Obtiene la lista de procesos de pasos de conciliación.
        /// </summary>
        public List<ProcesoPasoConciliacion_MPE> SeleccionarProcesoPasos()
        {
            return _contexto.ProcesoPasoConciliacion_MPE.ToList();
        }
        /// <summary>
        /// Cargar información de la tabla campo legislado
        /// </summary>
        /// <returns>Lista con información de campos del archivo de legislado para crear archivo dinamicamente</returns>
        public List<CampoArchivoLegis_MPE> CargarListaCampos()
        {
            return _contexto.CampoArchivoLegis_MPE.ToList();
        }

        /// <summary>
        /// Cargar información de tipos por escenario
        /// </summary>
        /// <returns>Lista con tipos mas su escenario</returns>
        public List<TipoCasoXModelo_MPE> CargarTiposXModeloFC()
        {
            return _contexto.TipoCasoXModelo_MPE.ToList();
        }
    }
}
