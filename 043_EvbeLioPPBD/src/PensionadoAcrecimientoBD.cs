/*
 * Reads and writes pension "acrecimiento" (benefit increase) records through one shared Entity
 * Framework context. Catalog loaders and single-value lookups sit beside the write paths. An
 * increase is stored by GuardarNovedadAcrecimiento and confirmed by ConfirmarAcrecimiento.
 * CargarAcrecimientosFuturosParaAplicar then selects confirmed increases with novelty 2 that are
 * due. AplicarAcrecimientoFuturo copies each one's percentage onto the pensioner, logs a
 * before-and-after snapshot and moves it to novelty 1, so the next load no longer returns it.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System.Data.Entity;
using System.Linq.Expressions;
using System.Web;
using Oracle.ManagedDataAccess.Client;
using System.Data;
using System.Collections;
using System.Globalization;
using EvbeLio.PE.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
namespace EvbeLio.PP.BD
{
    public partial class PensionadoAcrecimientoBD : BaseBD
    {

        #region Propiedades

        /// <summary>
        /// Created once in the constructor and used by every method except
        /// ObtenerInformacionDocumentos, so changes tracked here are saved by whichever method next
        /// calls SaveChanges.
        /// </summary>
        private Contexto.BDContextoNominaPensionado _contexto;

        #endregion

        #region Constructor



        #endregion


        #region Metodos Publicos

        public PensionadoAcrecimientoBD(Motor MotorBD) : base(MotorBD)
        {
            this._contexto = new BDContextoNominaPensionado(this.Motor);
        }


        private Dictionary<decimal, (decimal CODPENSIONTIPODOCUMENTO, decimal NUMVINCULACION)> ObtenerInformacionDocumentos(List<decimal> codPensionDocumentos)
        {
            // Uses a separate pension context that is disposed once the dictionary is built.
            using (var _contextoLocalPension = new BDContextoPension (Motor))
            {
                // Keys are document codes; requested codes with no matching row are simply absent
                // from the result.
                return _contextoLocalPension.PensionDocumento_MPP
                    .Where(x => codPensionDocumentos.Contains(x.CODPENSIONDOCUMENTO))
                    .ToDictionary(
                        x => x.CODPENSIONDOCUMENTO,
                        x => (x.CODPENSIONTIPODOCUMENTO, x.NUMVINCULACION)
                    );
            }
        }

     

     

        public List<MotivoAcrecimiento_MPP> CargarMotivosAcrecimiento()
        {
            return _contexto.MotivoAcrecimiento_MPP.ToList();
        }

        public List<NovedadAcrecimiento_MPP> CargarNovedadesAcrecimiento()
        {
            return _contexto.NovedadAcrecimiento_MPP.ToList();
        }

        public void InsertarDocumentoAcrecimiento(decimal codAcrecimiento, String nombreOriginal, String nombreNuevo, String ruta)
        {

            // The caller's nombreNuevo is stored as NOMBRE, and nombreOriginal is kept alongside
            // it.
            AcrecimientoDoc_MPP doc = new AcrecimientoDoc_MPP()
            {
                CODACRECIMIENTO = codAcrecimiento,
                NOMBREORIGINAL = nombreOriginal,
                NOMBRE = nombreNuevo,
                RUTA = ruta,
            };

            this._contexto.AcrecimientoDoc_MPP.Add(doc);
            // Saves at once, so the document row exists when this method returns.
            this._contexto.SaveChanges();
        }

        public AcrecimientoDoc_MPP ObtenerDocumentoAcrecimiento(decimal codAcrecimiento)
        {
            // Returns the first document of the increase, or null when it has none.
            return _contexto.AcrecimientoDoc_MPP.Where(x => x.CODACRECIMIENTO == codAcrecimiento).FirstOrDefault();
        }

        public string SeleccionarUsuarioConfirmarAsignado (decimal codAcrecimiento)
        {
            // Null either when no increase has this code or when it has no assigned user.
            var s = _contexto.Acrecimientos_MPP.Where(x => x.CODACRECIMIENTO == codAcrecimiento)
                .FirstOrDefault()?.USUARIOASIGNADO;
            return s;

        }

        public decimal SeleccionarMotivoAcrecimiento(decimal codAcrecimiento)
        {
            // Returns 0 when no increase has this code.
            return _contexto.Acrecimientos_MPP.Where(x => x.CODACRECIMIENTO == codAcrecimiento)
                .Select(x => x.CODMOTIVOACRECIMIENTO).FirstOrDefault();
        }

        //Obtenemos la información de motivo de acremiento relacionado
        public decimal? BuscarMotivoAcrecimientoPorCausalRetiro (decimal codCausalRetiro)
        {
            // Takes the first motive linked to the retirement cause, or null when none is linked.
            return _contexto.MotivoAcrecimiento_MPP.Where(x => x.CODCAUSARETIRO == codCausalRetiro)
                .FirstOrDefault()?.CODMOTIVOACRECIMIENTO;

        }



        public ICollection<Acrecimientos_MPP> CargarAcrecimientosFuturosParaAplicar()
        {
            // Today has no time part, so an increase starting today at midnight qualifies.
            DateTime hoy = DateTime.Today;

            // The join drops increases whose pensioner row is missing, and the flags skip
            // suspended or possibly suspended pensioners.
            var acrecimientos = (from a in _contexto.Acrecimientos_MPP
                                 join p in _contexto.Pensionado_MPP on a.NUMVINCULACION equals p.NUMVINCULACION
                                 where a.CONFIRMADO == "S"
                                        && a.CODNOVEDAD == 2
                                        && a.FECHAINI <= hoy
                                        && p.SUSPENDIDO != "S"
                                        && p.POSIBLESUSPENSION != "S"
                                 select a).ToList();

            return acrecimientos;
        }


        public void AplicarAcrecimientoFuturo(decimal codAcrecimiento, Motor motor)
        {
            // The same suspension checks as the loader are repeated because the pensioner may have
            // changed since the list was loaded.
            var acrecimiento = _contexto.Acrecimientos_MPP.FirstOrDefault(x => x.CODACRECIMIENTO == codAcrecimiento);
            if (acrecimiento == null)
                throw new ApplicationException($"No se encontró el acrecimiento {codAcrecimiento}");

            var pensionado = _contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == acrecimiento.NUMVINCULACION);
            if (pensionado == null)
                throw new ApplicationException($"No se encontró el pensionado con vinculación {acrecimiento.NUMVINCULACION}");

            if (pensionado.SUSPENDIDO == "S" || pensionado.POSIBLESUSPENSION == "S")
                throw new ApplicationException($"El pensionado {acrecimiento.NUMVINCULACION} está suspendido o marcado para suspensión");

            // The snapshot is taken before the percentage changes so the log can hold both states.
            var valorAnterior = Newtonsoft.Json.JsonConvert.SerializeObject(pensionado);

   
            // Invariant culture keeps a dot as the separator, so 33.5 becomes "33.5" whatever the
            // server locale.
            pensionado.PORCENTAJE = Convert.ToString(acrecimiento.PORCENTAJEAPLICADO, CultureInfo.InvariantCulture);
            pensionado.PORCENTAJEPARTICIPACION = acrecimiento.PORCENTAJEAPLICADO;

            // This first save commits the pensioner change on its own, before the log entry
            // exists.
            _contexto.SaveChanges();

            var valorPosterior = Newtonsoft.Json.JsonConvert.SerializeObject(pensionado);
            decimal consecutivo = 0;
            // Log numbers are per pensioner: with entries 1 to 3 the new one gets 4, and with none
            // it gets 1.
            if (_contexto.PensionadoLog_MPP.Any(x => x.NUMVINCULACION == acrecimiento.NUMVINCULACION))
            {
                consecutivo = _contexto.PensionadoLog_MPP
                    .Where(x => x.NUMVINCULACION == acrecimiento.NUMVINCULACION)
                    .Max(x => x.CONSECUTIVO);
            }
            _contexto.PensionadoLog_MPP.Add(new PensionadoLog_MPP()
            {
                NUMVINCULACION = acrecimiento.NUMVINCULACION,
                CONSECUTIVO = ++consecutivo,
                CODPENSIONADOLOGMOTIVO = 1, 
                VALORANTERIOR = valorAnterior,
                VALOR = valorPosterior,
                FECHA = DateTime.Now,
                USUARIO = motor.Certificado?.Usuario ?? "SISTEMA"
            });

            // Novelty 1 takes the increase out of the CargarAcrecimientosFuturosParaAplicar
            // filter, which asks for novelty 2.
            acrecimiento.CODNOVEDAD = 1;


            // Saves the log entry and the novelty change together.
            _contexto.SaveChanges();
        }

        public ICollection<NovedadBeneficiarioValidacion> ObtenerNovedadesBeneficiariosPorCausante(decimal codCausante)
        {

            // Builds one entry per pensioner of the cause holder, each with every increase of that
            // pensioner whatever its state. A missing participation percentage reads as 0, and
            // either suspension flag marks the entry as suspended.
            var query = _contexto.Pensionado_MPP
                .Where(p => p.CODCAUSANTE == codCausante)
                .Select(p => new NovedadBeneficiarioValidacion
                {
                    NumVinculacion = p.NUMVINCULACION,
                    CodEmpleado = p.CODEMPLEADO,
                    PorcentajeActual = p.PORCENTAJEPARTICIPACION ?? 0,
                    EsSuspendido = p.SUSPENDIDO == "S"
                    || p.POSIBLESUSPENSION == "S",
                    Novedades = _contexto.Acrecimientos_MPP
                        .Where(a => a.NUMVINCULACION == p.NUMVINCULACION
                                    )
                        .Select(a => new NovedadAcrecimientoInfo
                        {
                            CodAcrecimiento = a.CODACRECIMIENTO,
                            CodNovedad = a.CODNOVEDAD,
                            FechaIni = a.FECHAINI,
                            FechaFin = a.FECHAFIN,
                            PorcentajeAplicado = a.PORCENTAJEAPLICADO,
                            PorcentajeAnterior = a.PORCENTAJEANTERIOR
                        })
                        .ToList()
                });

            // The database is queried only here, when the projection is enumerated.
            return query.ToList();


        }

        public void ConfirmarAcrecimiento(decimal codAcrecimiento)
        {
            // SingleOrDefault throws if more than one increase shares the code.
            var acrecimiento  = this._contexto.Acrecimientos_MPP.Where (a => a.CODACRECIMIENTO ==codAcrecimiento).SingleOrDefault();


            if (acrecimiento == null)
                throw new Exception("No existe un acrecimiento con ese codigo");
            acrecimiento.CONFIRMADO = "S";
            acrecimiento.FECHACONFIRMADO = DateTime.Now;
            // Records who confirmed it and when; the increase only becomes eligible for
            // application once CONFIRMADO is "S".
            acrecimiento.USUARIOCONFIRMADO = Motor.Certificado.Usuario;

            this._contexto.SaveChanges();
        }



        public decimal GuardarNovedadAcrecimiento(EvbeLio.PP.Modelo.Acrecimientos_MPP modelo)
        {
  
                // The creating user always comes from the current certificate, not from the model.
                modelo.USUARIOCREACION = Motor.Certificado.Usuario;
                // Any code set by the caller is replaced by the value from the base class helper
                // ObtenerConsecutivo.
                modelo.CODACRECIMIENTO = ObtenerConsecutivo<Acrecimientos_MPP>(_contexto, x => x.CODACRECIMIENTO, true);
                this._contexto.Acrecimientos_MPP.Add(modelo);
          
                this._contexto.SaveChanges();
                // After the save, the code that was assigned is returned so the caller can attach
                // documents with InsertarDocumentoAcrecimiento.
                return modelo.CODACRECIMIENTO;
           

        }

        #endregion



    }
}
