/*
 * Reads and writes the per-request records around an economic benefit request: banking details,
 * discounts, housing data, a third party's bank account and education beneficiaries. Most methods
 * open their own PEParticularContexto from the given connection string and Motor.Settings, and
 * dispose it when the method returns, so no tracked entity outlives a call. Two read/delete
 * methods instead use a context taken from Motor in the constructor and shared by every call on
 * this instance. EditarInformacionParcialesVivienda chains the housing and third-party upserts on
 * one context inside one transaction. It then copies the housing value into the request's
 * requested amount through the Motor-supplied PEContexto, not through the context that opened the
 * transaction.
 */
using FendaNo.BD.Contexto.TO;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using FendaNo.Modelo.Pensionado;
using System.Collections.Generic;
using System.Linq;
using static Dapper.SqlMapper;

namespace FendaNo.BD.PE.TO
{
    public partial class SolicitudPrestacionCesantiasBD_TO : BaseBD
    {
        /// <summary>
        /// Taken from Motor once at construction and reused across calls. The methods that take
        /// cadenaConexion declare a local with the same name, so inside them `_contexto` means the
        /// short-lived local context, not this field.
        /// </summary>
        private readonly BDContextoPrestacionesEconomicas_TO _contexto;
        /// <summary>
        /// Only EditarInformacionParcialesVivienda uses this, to update the requested amount on the
        /// request row.
        /// </summary>
        private readonly PEContexto _peContexto;
        private const decimal CODTIPOPRESTACIONPADRE = 4;
        public SolicitudPrestacionCesantiasBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.BDContextoPrestacionesEconomicas_TO;
            _peContexto = motor.PEContexto;
        }

        /// <summary>
        /// Matches on both request and employee and returns the first such row, or null when none
        /// exists.
        /// </summary>
        public InformacionBancariaSolicitud_MPE ObtenerInformacionBancariaSolicitud(decimal codPrestacioEconomica, decimal codEmpleado, string cadenaConexion)
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            return _contexto.InformacionBancariaSolicitud_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacioEconomica && x.CODEMPLEADO == codEmpleado);
        }
        /// <summary>
        /// Only accounts flagged CUENTANOMINA == 1 qualify; if the employee has several, whichever
        /// the query returns first wins, and null is returned when there is none.
        /// </summary>
        public InformacionBancaria_MPP ObtenerInformacionFinanciera( decimal codEmpleado, string cadenaConexion = "")
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            return _contexto.InformacionBancaria_MPP.Where(x => x.CUENTANOMINA == 1 &&  x.CODEMPLEADO == codEmpleado).FirstOrDefault();
        }
        /// <summary>
        /// Keyed by request plus discount type, so one request can hold one row per discount type;
        /// returns null when that pair has no row.
        /// </summary>
        public DescuentoPrestacion_MPE ObtenerDescuentoPrestacion(decimal codPrestacionEconomica, decimal codTipoDescuento, string cadenaConexion = "")
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            return _contexto.DescuentoPrestacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODTIPODESCUENTO == codTipoDescuento);
        }
        /// <summary>
        /// Adds a new row without looking for an existing one for the same request and employee;
        /// ActualizarInformacionBancariaSolicitud is the path for a row that already exists.
        /// </summary>
        public void InsertarInformacionBancariaSolicitud(InformacionBancariaSolicitud_MPE informacionBancariaSolicitud, string cadenaConexion)
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            _contexto.InformacionBancariaSolicitud_MPE.Add(informacionBancariaSolicitud);
            _contexto.SaveChanges();
        }
        public void ActualizarInformacionBancariaSolicitud(InformacionBancariaSolicitud_MPE informacionBancariaSolicitud, string cadenaConexion)
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            // The row must already exist for this request and employee; if the lookup returns
            // null, the first assignment below throws NullReferenceException before anything is
            // saved.
            var informacionBancariaSolicitud_MPE = _contexto.InformacionBancariaSolicitud_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA
            == informacionBancariaSolicitud.CODPRESTACIONECONOMICA &&x.CODEMPLEADO == informacionBancariaSolicitud.CODEMPLEADO);
            // Only account number, bank and account type are copied; other fields of the incoming
            // object are ignored.
            informacionBancariaSolicitud_MPE.NUMCUENTA = informacionBancariaSolicitud.NUMCUENTA;
            informacionBancariaSolicitud_MPE.CODBANCO = informacionBancariaSolicitud.CODBANCO;
            informacionBancariaSolicitud_MPE.CODCUENTATIPO = informacionBancariaSolicitud.CODCUENTATIPO;
            _contexto.SaveChanges();   
        }

        public void InsertarDescuentoPrestacion(DescuentoPrestacion_MPE descuentoPrestacion, string cadenaConexion)
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            _contexto.DescuentoPrestacion_MPE.Add(descuentoPrestacion);
            _contexto.SaveChanges();
        }
        public void ActualizarDescuentoPrestacion(DescuentoPrestacion_MPE descuentoPrestacion, string cadenaConexion)
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            // The lookup uses request plus discount type, the same key as
            // ObtenerDescuentoPrestacion; a missing row makes the next assignment throw.
            var descuentoPrestacion_MPE = _contexto.DescuentoPrestacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA
            == descuentoPrestacion.CODPRESTACIONECONOMICA && x.CODTIPODESCUENTO == descuentoPrestacion.CODTIPODESCUENTO);
            // Only the value type and the value are updated.
            descuentoPrestacion_MPE.TIPOVALOR = descuentoPrestacion.TIPOVALOR;
            descuentoPrestacion_MPE.VALOR = descuentoPrestacion.VALOR;
            _contexto.SaveChanges();
        } 
        /// <summary>
        /// Saves the housing data and the third party's account together, then sets the request's
        /// requested amount to the housing value.
        /// </summary>
        public void EditarInformacionParcialesVivienda(InformacionVivienda_MPE informacionVivienda, InfoBancariaTercero_MPE infoBancariaTercero, string cadenaConexion) 
        {
            using PEParticularContexto _contextoPE = new PEParticularContexto(cadenaConexion, Motor.Settings);
            // If either upsert throws before Commit, disposing the uncommitted transaction rolls
            // back both upserts on _contextoPE.
            using var transaction = _contextoPE.Database.BeginTransaction();
            EditarInformacionVivienda(informacionVivienda, _contextoPE);
            EditarInfoBancariaTercero(infoBancariaTercero, _contextoPE);
            // The amount is the housing VALOR; for example, VALOR 50,000,000 makes MONTOSOLICITADO
            // 50,000,000 on the matching request, or changes nothing if the request is missing.
            EditarMontoPrestacion(informacionVivienda.CODPRESTACIONECONOMICA, informacionVivienda.VALOR, _peContexto);
            transaction.Commit();
        }
        /// <summary>
        /// Upsert keyed only by CODPRESTACIONECONOMICA, so a request has at most one housing row
        /// through this path. contexto defaults to null but is dereferenced at once, so callers
        /// must pass one.
        /// </summary>
        public void EditarInformacionVivienda(InformacionVivienda_MPE informacionVivienda, PEParticularContexto contexto = null)
        {
            // If a row exists, its fields are overwritten one by one; otherwise the incoming
            // object itself is added and tracked.
            var informacionVivienda_MPE = contexto.InformacionVivienda_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA
            == informacionVivienda.CODPRESTACIONECONOMICA);
            if (informacionVivienda_MPE == null)
            {
                contexto.InformacionVivienda_MPE.Add(informacionVivienda);
            }
            else
            {
                informacionVivienda_MPE.CODTIPOVIVIENDA = informacionVivienda.CODTIPOVIVIENDA;
                informacionVivienda_MPE.MATRICULAINMOBILIARIA = informacionVivienda.MATRICULAINMOBILIARIA;
                informacionVivienda_MPE.CODTIPODOCUMENTO = informacionVivienda.CODTIPODOCUMENTO;
                informacionVivienda_MPE.NUMDOCUMENTO = informacionVivienda.NUMDOCUMENTO;
                informacionVivienda_MPE.NOMBRE = informacionVivienda.NOMBRE;
                informacionVivienda_MPE.ESRESGUARDO = informacionVivienda.ESRESGUARDO;
                informacionVivienda_MPE.ESLIBREEMBARGO = informacionVivienda.ESLIBREEMBARGO;
                informacionVivienda_MPE.ESVIVIENDAFAMILIAR = informacionVivienda.ESVIVIENDAFAMILIAR;
                informacionVivienda_MPE.ESPATRIMONIOFAMILIAR = informacionVivienda.ESPATRIMONIOFAMILIAR;
                informacionVivienda_MPE.VALOR = informacionVivienda.VALOR;
            }
            // When called from EditarInformacionParcialesVivienda, this save runs inside that
            // method's open transaction, so it stays uncommitted until Commit.
            contexto.SaveChanges();
        }
        /// <summary>
        /// Same upsert pattern as EditarInformacionVivienda, keyed only by request; contexto must
        /// be non-null.
        /// </summary>
        public void EditarInfoBancariaTercero(InfoBancariaTercero_MPE infoBancariaTercero, PEParticularContexto contexto = null)
        {
            var infoBancariaTercero_MPE = contexto.InfoBancariaTercero_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA
            == infoBancariaTercero.CODPRESTACIONECONOMICA);
            if (infoBancariaTercero_MPE == null)
            {
                // No row for this request yet, so the incoming object is inserted as is.
                contexto.InfoBancariaTercero_MPE.Add(infoBancariaTercero);
            }
            else
            {
                infoBancariaTercero_MPE.NUMCUENTA = infoBancariaTercero.NUMCUENTA;
                infoBancariaTercero_MPE.CODBANCO = infoBancariaTercero.CODBANCO;
                infoBancariaTercero_MPE.CODCUENTATIPO = infoBancariaTercero.CODCUENTATIPO;
                infoBancariaTercero_MPE.NOMBRETITULAR = infoBancariaTercero.NOMBRETITULAR;
                infoBancariaTercero_MPE.CODTIPODOCUMENTO = infoBancariaTercero.CODTIPODOCUMENTO;
                infoBancariaTercero_MPE.NUMERODOCUMENTO = infoBancariaTercero.NUMERODOCUMENTO;
            }
            contexto.SaveChanges();
        }
        /// <summary>
        /// If no request matches, the method returns without saving; contexto must be non-null
        /// despite the default.
        /// </summary>
        public void EditarMontoPrestacion(decimal codPrestacionEconomica, decimal monto, PEContexto contexto = null)
        {
            var prestacion = contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            if (prestacion != null)
            {
                prestacion.MONTOSOLICITADO = monto;
                contexto.SaveChanges();
            }
        }

        public void InsertarBeneficiarioEducacion(BeneficiarioEducacion_TO beneficiarioEducacion, string cadenaConexion)
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            // Gets the next code from a separate context before the insert; the value is also
            // written back onto the incoming object, so the caller can read the new code after the
            // call.
            beneficiarioEducacion.CODBENEFICIARIOSOLICITUD = ObtenerConsecutivoBeneficiarioEducacion(cadenaConexion);
            // Copies every field from the transfer object into a new entity instead of adding the
            // transfer object itself.
            var beneficiarioEducacion_MPE = new BeneficiarioSolicitud_MPE()
            {
                CODBENEFICIARIOSOLICITUD = beneficiarioEducacion.CODBENEFICIARIOSOLICITUD,
                CODPRESTACIONECONOMICA = beneficiarioEducacion.CODPRESTACIONECONOMICA,
                CODTIPODOCUMENTO = beneficiarioEducacion.CODTIPODOCUMENTO,
                NUMDOCUMENTO = beneficiarioEducacion.NUMDOCUMENTO,
                NOMBRECOMPLETO = beneficiarioEducacion.NOMBRECOMPLETO,
                CODPARENTESCO = beneficiarioEducacion.CODPARENTESCO,
                NITTERCERO = beneficiarioEducacion.NITTERCERO,
                NOMBRETERCERO = beneficiarioEducacion.NOMBRETERCERO,
                FECHAINGRESO = beneficiarioEducacion.FECHAINGRESO,
                VALOR = beneficiarioEducacion.VALOR, 
                NUMCUENTA = beneficiarioEducacion.NUMCUENTA, 
                CODBANCO = beneficiarioEducacion.CODBANCO,
                CODCUENTATIPO = beneficiarioEducacion.CODCUENTATIPO,
                PORCENTAJE = beneficiarioEducacion.PORCENTAJE,
                FECHANACIMIENTO = beneficiarioEducacion.FECHANACIMIENTO,
                EDAD = beneficiarioEducacion.EDAD,
                ESDEPENDIENTEECONOMICO = beneficiarioEducacion.ESDEPENDIENTEECONOMICO,
                CODCIUDADBANCO = beneficiarioEducacion.CODCIUDADBANCO,
                TIPOPAGO = beneficiarioEducacion.TIPOPAGO,
                RESPUESTAPAGO = beneficiarioEducacion.RESPUESTAPAGO,
                FECHAPAGO = beneficiarioEducacion.FECHAPAGO,
                EMAIL = beneficiarioEducacion.EMAIL,
                CODESTADOPAGO = beneficiarioEducacion.CODESTADOPAGO,
            };
            _contexto.BeneficiarioSolicitud_MPE.Add(beneficiarioEducacion_MPE);
            _contexto.SaveChanges();
        }
        public decimal ObtenerConsecutivoBeneficiarioEducacion(string cadenaConexion)
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            decimal codigoMax = 0;
            // Max over an empty sequence of non-nullable decimals throws, so the Any check is
            // needed; an empty table gives 0 + 1 = 1, and a highest code of 41 gives 42.
            if (_contexto.BeneficiarioSolicitud_MPE.Any()) codigoMax = _contexto.BeneficiarioSolicitud_MPE.Max(x => x.CODBENEFICIARIOSOLICITUD);
            return codigoMax + 1;
        }
        public InfoBancariaTercero_MPE ObtenerInfoBancariaTercero(decimal codPrestacionEconomica, string cadenaConexion)
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            // Returns the first third-party account for the request, or null when none exists.
            return _contexto.InfoBancariaTercero_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefault();
        }
        public InformacionVivienda_MPE ObtenerInformacionVivienda(decimal codPrestacionEconomica, string cadenaConexion)
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            // Returns the request's housing row, or null, which EditarInformacionVivienda treats
            // as a signal to insert.
            return _contexto.InformacionVivienda_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefault();
        }
        public BeneficiarioSolicitud_MPE SeleccionarBeneficiarioEducacion(decimal codBeneficiarioSolicitud, string cadenaConexion)
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            // Looks up a beneficiary by its own code, the value produced by
            // ObtenerConsecutivoBeneficiarioEducacion; returns null when not found.
            return _contexto.BeneficiarioSolicitud_MPE.Where(x => x.CODBENEFICIARIOSOLICITUD == codBeneficiarioSolicitud).FirstOrDefault();
        }
        /// <summary>
        /// Overload without a connection string: it queries the Motor-held context and returns
        /// every row for the request, or an empty list when there are none.
        /// </summary>
        public List<InformacionBancariaSolicitud_MPE_TO> ObtenerInformacionBancariaSolicitud(decimal codPrestacioEconomica)
        {
            return _contexto.InformacionBancariaSolicitud_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacioEconomica).ToList();
        }
        public void EliminarBeneficiarioEducacion(decimal codBeneficiarioSolicitud)
        {
            // Uses the BeneficiarioEducacion set of the Motor-held context, not the
            // BeneficiarioSolicitud_MPE set that InsertarBeneficiarioEducacion writes to. The code
            // must exist, since a missing match leaves beneficiario null before Remove.
            var beneficiario = _contexto.BeneficiarioEducacion.FirstOrDefault(x => x.CODBENEFICIARIOSOLICITUD == codBeneficiarioSolicitud);
            _contexto.BeneficiarioEducacion.Remove(beneficiario);
            _contexto.SaveChanges();
        }
    }
}
