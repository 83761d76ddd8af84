using EvbeLio.PE.Modelo;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.CL.Modelo;
using System.Data.SqlClient;
using CuentaTipo_MPE = FendaNo.Modelo.PE.TO.CuentaTipo_MPE_TO;
using EvbeLio.FM.Modelo;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Representa los metodos para consultar, adicionar, modificar y eliminar la informacion de las prestaciones economicas su información.
    /// </summary>
    public class SolicitudPrestacionCesantiasBD : BaseBD
    {
        /// <summary>
        /// Long-lived context shared by every method that is not handed another context. It is
        /// created once per instance.
        /// </summary>
        private BDContextoPrestacionesEconomicas _contexto;

        /// <summary>
        /// Default parent type used when ObtenerListaTipoPrestacion receives null.
        /// </summary>
        private const decimal CODTIPOPRESTACIONPADRE = 4;

        //
        // Summary:
        //     Constructor de la solicitud prestacion cesantias BD.
        //
        // Parameters:
        //   MotorBD:
        //     Contiene la configuracion de conexion a la base datos
        public SolicitudPrestacionCesantiasBD(Motor MotorBD) : base(MotorBD)
        {
            // Entities read through this context stay tracked for the life of the instance. Later
            // SaveChanges calls on it also persist any other pending changes.
            _contexto = new BDContextoPrestacionesEconomicas(MotorBD);
        }

        #region Información Bancaria

        // Summary:
        //     Obtiene la informacion bancaria de una solicitud
        //
        // Parameters:
        //   codPrestacioEconomica:
        //         prestacion economica en cuestion.
        //
        //   codEmpleado:
        //         empleado que solicita la prestacion.
        //
        // Returns:
        //     informacion bancaria del empleado
        public InformacionBancariaSolicitud_MPE ObtenerInformacionBancariaSolicitud(decimal codPrestacioEconomica, decimal codEmpleado)
        {
            // Returns null when the employee has no account for this prestacion.
            return _contexto.InformacionBancariaSolicitud_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacioEconomica && x.CODEMPLEADO == codEmpleado);
        }

        // Summary:
        //     Obtiene la informacion bancaria de cierta prestacion economica
        //
        // Parameters:
        //   codPrestacioEconomica:
        //         prestacion economica en cuestion.
        //
        // Returns:
        //     informacion bancaria de la prestacion economica
        public List<InformacionBancariaSolicitud_MPE> ObtenerInformacionBancariaSolicitud(decimal codPrestacioEconomica)
        {
            // Returns every account registered for the prestacion, across all employees. The list
            // is empty when there are none.
            return _contexto.InformacionBancariaSolicitud_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacioEconomica).ToList();
        }

        // Summary:
        //     Inserta la informacion bancaria de un empleado
        //
        // Parameters:
        //   informacionBancariaSolicitud:
        //         objeto con la informacion a ingresar
        public void InsertarInformacionBancariaSolicitud(InformacionBancariaSolicitud_MPE informacionBancariaSolicitud)
        {
            _contexto.InformacionBancariaSolicitud_MPE.Add(informacionBancariaSolicitud);
            _contexto.SaveChanges();
        }
                
        // Summary:
        //     Actualiza la informacion bancaria de un empleado
        //
        // Parameters:
        //   informacionBancariaSolicitud:
        //         objeto con la informacion a ingresar
        public void ActualizarInformacionBancariaSolicitud(InformacionBancariaSolicitud_MPE informacionBancariaSolicitud)
        {
            // The account must already exist for this prestacion and employee. A missing match
            // ends in a NullReferenceException before anything is saved.
            var infoEditado = _contexto.InformacionBancariaSolicitud_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == informacionBancariaSolicitud.CODPRESTACIONECONOMICA && x.CODEMPLEADO == informacionBancariaSolicitud.CODEMPLEADO);
            infoEditado.NUMCUENTA = informacionBancariaSolicitud.NUMCUENTA;
            infoEditado.CODBANCO = informacionBancariaSolicitud.CODBANCO;
            infoEditado.CODCUENTATIPO = informacionBancariaSolicitud.CODCUENTATIPO;
            _contexto.SaveChanges();
        }

        // Summary:
        //     Actualiza la informacion bancaria de un tercero (beneficiario)
        //
        // Parameters:
        //   infoBancariaTercero:
        //         objeto con la informacion a ingresar
        public void EditarInfoBancariaTercero(InfoBancariaTercero_MPE infoBancariaTercero, BDContextoPrestacionesEconomicas contexto = null)
        {
            // With no context given, the shared instance context is used and the save commits on
            // its own. A caller passing its context makes this save part of that caller's
            // transaction.
            if (contexto == null)
                contexto = _contexto;
            // Only one third-party account is looked up per prestacion, keyed by
            // CODPRESTACIONECONOMICA alone. If none is found the passed object is inserted,
            // otherwise its fields are copied onto the stored row.
            var infoEditar = contexto.InfoBancariaTercero_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == infoBancariaTercero.CODPRESTACIONECONOMICA);
            if (infoEditar == null)
            {
                // The caller's own object becomes tracked and is inserted as it is.
                contexto.InfoBancariaTercero_MPE.Add(infoBancariaTercero);
            }
            else
            {
                infoEditar.NUMCUENTA = infoBancariaTercero.NUMCUENTA;
                infoEditar.CODBANCO = infoBancariaTercero.CODBANCO;
                infoEditar.CODCUENTATIPO = infoBancariaTercero.CODCUENTATIPO;
                infoEditar.NOMBRETITULAR = infoBancariaTercero.NOMBRETITULAR;
                infoEditar.CODTIPODOCUMENTO = infoBancariaTercero.CODTIPODOCUMENTO;
                infoEditar.NUMERODOCUMENTO = infoBancariaTercero.NUMERODOCUMENTO;
            }
            contexto.SaveChanges();
        }

        // Summary:
        //     obtiene la informacion bancaria de un tercero (beneficiario)
        //
        // Parameters:
        //   codPrestacionEconomica:
        //         codigo de la prestacion economica
        //
        // Returns:
        //     Informacion de la cuenta bancaria del tercero
        public InfoBancariaTercero_MPE ObtenerInfoBancariaTercero(decimal codPrestacionEconomica)
        {
            // Returns null when no third-party account is registered.
            var InfoTercero = _contexto.InfoBancariaTercero_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefault();
            return InfoTercero;
        }

        #endregion

        #region Información Vivienda

        // Summary:
        //     obtiene la informacion de la vivienda para la solicitud
        //
        // Parameters:
        //   codPrestacionEconomica:
        //         codigo de la prestacion economica
        //
        // Returns:
        //     Informacion de vivienda registrada en el tramite
        public InformacionVivienda_MPE ObtenerInformacionVivienda(decimal codPrestacionEconomica)
        {
            // Returns null when no housing data is registered.
            var infoVivienda = _contexto.InformacionVivienda_MPE.Where(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica).FirstOrDefault();
            return infoVivienda;
        }

        // Summary:
        //     Actualiza la informacion de la vivienda para la solicitud
        //
        // Parameters:
        //   informacionVivienda:
        //         objeto con la informacion de la vivienda a actualizar
        //
        //   contexto:
        //         contexto para la edición
        public void EditarInformacionVivienda(InformacionVivienda_MPE informacionVivienda, BDContextoPrestacionesEconomicas contexto = null)
        {
            // Same context rule as EditarInfoBancariaTercero: null means the shared context and an
            // immediate independent save.
            if (contexto == null)
                contexto = _contexto;
            // Housing data is one row per prestacion. It is inserted when absent and overwritten
            // field by field when present.
            var infoVivienda = contexto.InformacionVivienda_MPE.Where(x => x.CODPRESTACIONECONOMICA == informacionVivienda.CODPRESTACIONECONOMICA).FirstOrDefault();
            if (infoVivienda == null)
            {
                contexto.InformacionVivienda_MPE.Add(informacionVivienda);                
            }
            else
            {
                infoVivienda.CODTIPOVIVIENDA = informacionVivienda.CODTIPOVIVIENDA;
                infoVivienda.MATRICULAINMOBILIARIA = informacionVivienda.MATRICULAINMOBILIARIA;
                infoVivienda.CODTIPODOCUMENTO = informacionVivienda.CODTIPODOCUMENTO;
                infoVivienda.NUMDOCUMENTO = informacionVivienda.NUMDOCUMENTO;
                infoVivienda.NOMBRE = informacionVivienda.NOMBRE;
                infoVivienda.ESRESGUARDO = informacionVivienda.ESRESGUARDO;
                infoVivienda.ESLIBREEMBARGO = informacionVivienda.ESLIBREEMBARGO;
                infoVivienda.ESVIVIENDAFAMILIAR = informacionVivienda.ESVIVIENDAFAMILIAR;
                infoVivienda.ESPATRIMONIOFAMILIAR = informacionVivienda.ESPATRIMONIOFAMILIAR;
                infoVivienda.VALOR = informacionVivienda.VALOR;
            }
            contexto.SaveChanges();
        }

        // Summary:
        //     Actualiza las partes de la informacion de vivienda
        //
        // Parameters:
        //   informacionVivienda:
        //         objeto con la informacion de la vivienda a actualizar
        //
        //   infoBancariaTercero:
        //         informacion bancaria del tercero
        public void EditarInformacionParcialesVivienda(InformacionVivienda_MPE informacionVivienda, InfoBancariaTercero_MPE infoBancariaTercero)
        {
            // Uses a fresh context rather than the shared one, so that only these three edits run
            // inside the transaction. The context and transaction are both disposed at the end of
            // the block.
            using (var contexto = new BDContextoPrestacionesEconomicas(Motor))
            {
                // Each helper below calls SaveChanges on this context, and those saves join this
                // transaction. If any of them throws before Commit, disposing the transaction
                // rolls back every earlier save.
                using (var dbContextTransaction = contexto.Database.BeginTransaction())
                {
                    EditarInformacionVivienda(informacionVivienda, contexto);
                    EditarInfoBancariaTercero(infoBancariaTercero, contexto);
                    // The requested amount of the prestacion is overwritten with the housing
                    // value, so both always match after a successful commit.
                    EditarMontoPrestacion(informacionVivienda.CODPRESTACIONECONOMICA, informacionVivienda.VALOR, contexto);
                    // Nothing is permanent until this line, even though SaveChanges has already
                    // run three times.
                    dbContextTransaction.Commit();
                }
            }
        }

        #endregion

        // Summary:
        //     Actualiza el monto de la solicitud con el campo valor
        //
        // Parameters:
        //   codPrestacionEconomica:
        //         codigo de la prestacion economica
        //
        //   monto:
        //         monto a editar
        public void EditarMontoPrestacion(decimal codPrestacionEconomica, decimal monto, BDContextoPrestacionesEconomicas contexto = null)
        {
            // Same context rule: null means the shared context.
            if (contexto == null)
                contexto = _contexto;
            var infoPrestacion = contexto.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            // An unknown prestacion is skipped silently and nothing is saved. Inside
            // EditarInformacionParcialesVivienda the transaction still commits the other two
            // edits.
            if (infoPrestacion != null)
            {
                infoPrestacion.MONTOSOLICITADO = monto;
                contexto.SaveChanges();
            }
        }

        // Summary:
        //     Obtiene un descuento especificado
        //
        // Parameters:
        //   codPrestacionEconomica:
        //         codigo de la prestacion economica
        //
        //   codTipoDescuento:
        //         codigo del tipo de descuento
        //
        // Returns:
        //     descuento de la prestacion economica
        public DescuentoPrestacion_MPE ObtenerDescuentoPrestacion(decimal codPrestacionEconomica, decimal codTipoDescuento)
        {
            // Returns null when that discount type is not registered for the prestacion.
            var descuento = _contexto.DescuentoPrestacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica && x.CODTIPODESCUENTO == codTipoDescuento);
            return descuento;
        }

        // Summary:
        //     Inserta un descuento de la prestacion economica
        //
        // Parameters:
        //   descuentoPrestacion:
        //         objeto de descuento a insertar
        public void InsertarDescuentoPrestacion(DescuentoPrestacion_MPE descuentoPrestacion)
        {
            _contexto.DescuentoPrestacion_MPE.Add(descuentoPrestacion);
            _contexto.SaveChanges();
        }

        // Summary:
        //     Actualiza un descuento de la prestacion economica
        //
        // Parameters:
        //   descuentoPrestacion:
        //         objeto de descuento a actualizar
        public void ActualizarDescuentoPrestacion(DescuentoPrestacion_MPE descuentoPrestacion)
        {
            // The discount must already exist for this prestacion and discount type. Otherwise the
            // assignment below throws before saving.
            var descuento = _contexto.DescuentoPrestacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == descuentoPrestacion.CODPRESTACIONECONOMICA && x.CODTIPODESCUENTO == descuentoPrestacion.CODTIPODESCUENTO);
            descuento.TIPOVALOR = descuentoPrestacion.TIPOVALOR;
            descuento.VALOR = descuentoPrestacion.VALOR;
            _contexto.SaveChanges();
        }

        /// <summary>
        /// Beneficiarios de la solicitud con su banco y su tipo de cuenta (null cuando no tienen).
        /// </summary>
        public List<FendaNo.Modelo.PE.TO.BeneficiarioPrestacion_M_TO> CargarBeneficiariosEducacion(decimal codPrestacionEconomica)
        {
            var lista = (from b in _contexto.BeneficiarioEducacion
                         from ba in _contexto.Banco_MPE.Where(x => x.CODBANCO == b.CODBANCO).DefaultIfEmpty()
                         from ct in _contexto.CuentaTipo_MPE.Where(x => x.CODCUENTATIPO == b.CODCUENTATIPO).DefaultIfEmpty()
                         where b.CODPRESTACIONECONOMICA == codPrestacionEconomica
                         select new { b, ba, ct }).ToList();

            return lista.Select(x => new FendaNo.Modelo.PE.TO.BeneficiarioPrestacion_M_TO
            {
                BeneficiarioEducacion = new FendaNo.Modelo.PE.PEParticular.BeneficiarioSolicitud_MPE
                {
                    CODBENEFICIARIOSOLICITUD = x.b.CODBENEFICIARIOSOLICITUD,
                    CODPRESTACIONECONOMICA = x.b.CODPRESTACIONECONOMICA,
                    CODTIPODOCUMENTO = x.b.CODTIPODOCUMENTO,
                    NUMDOCUMENTO = x.b.NUMDOCUMENTO,
                    NOMBRECOMPLETO = x.b.NOMBRECOMPLETO,
                    CODPARENTESCO = x.b.CODPARENTESCO,
                    NITTERCERO = x.b.NITTERCERO,
                    NOMBRETERCERO = x.b.NOMBRETERCERO,
                    FECHAINGRESO = x.b.FECHAINGRESO,
                    VALOR = x.b.VALOR,
                    NUMCUENTA = x.b.NUMCUENTA,
                    CODBANCO = x.b.CODBANCO,
                    CODCUENTATIPO = x.b.CODCUENTATIPO,
                    PORCENTAJE = x.b.PORCENTAJE,
                    FECHANACIMIENTO = x.b.FECHANACIMIENTO,
                    EDAD = x.b.EDAD,
                    ESDEPENDIENTEECONOMICO = x.b.ESDEPENDIENTEECONOMICO,
                    CODCIUDADBANCO = x.b.CODCIUDADBANCO,
                    TIPOPAGO = x.b.TIPOPAGO,
                    RESPUESTAPAGO = x.b.RESPUESTAPAGO,
                    FECHAPAGO = x.b.FECHAPAGO,
                    EMAIL = x.b.EMAIL,
                    CODESTADOPAGO = x.b.CODESTADOPAGO,
                    SUSPENDIDO = x.b.SUSPENDIDO,
                    Banco = x.ba?.BANCO,
                    CuentaTipo = x.ct?.CUENTATIPO
                },
                Banco = x.ba == null ? null : new FendaNo.Modelo.PE.PEParticular.Banco_MH
                {
                    CODBANCO = x.ba.CODBANCO,
                    BANCO = x.ba.BANCO,
                    DIRECCION = x.ba.DIRECCION,
                    CODBANCOCAJASOCIAL = x.ba.CODBANCOCAJASOCIAL,
                    CODBANCOPOPULAR = x.ba.CODBANCOPOPULAR,
                    CODSUPERBANCARIA = x.ba.CODSUPERBANCARIA,
                    CODACH = x.ba.CODACH,
                    BANCONIT = x.ba.BANCONIT,
                    DIGITOVERIFICACION = x.ba.DIGITOVERIFICACION,
                    CODBANCOLOMBIA = x.ba.CODBANCOLOMBIA,
                    CANTIDADDIGITOSVALIDA = x.ba.CANTIDADDIGITOSVALIDA
                },
                CuentaTipo = x.ct == null ? null : new FendaNo.Modelo.PE.CuentaTipo_MPP { CODCUENTATIPO = x.ct.CODCUENTATIPO, CUENTATIPO = x.ct.CUENTATIPO }
            }).ToList();
        }

        // Summary:
        //     Obtiene la informacion bancaria del solicitante, propia de nomina
        //
        // Parameters:
        //   codEmpleado:
        //         cod del empleado
        //
        // Returns:
        //     Cuenta del empleado en nomina
        public InformacionBancaria_MPP ObtenerInformacionFinanciera(decimal codEmpleado)
        {
            // The payroll account is the one with CUENTANOMINA equal to 1. If the employee has
            // several, the first returned is used; if none, null is returned.
            var infoCuenta = _contexto.InformacionBancaria_MPE.Where(x => x.CUENTANOMINA == 1 && x.CODEMPLEADO == codEmpleado).FirstOrDefault();
            return infoCuenta;
        }

        // Summary:
        //     Obtiene un lista de tipos de prestación
        //
        // Parameters:
        //   codTipoPrestacionPadre:
        //         codigo del padre de las prestaciones, caso pensiones
        //
        // Returns:
        //     lista de tipos de prestacion
        public List<TipoPrestacion_MPE> ObtenerListaTipoPrestacion(decimal? codTipoPrestacionPadre)
        {
            // A null parent falls back to CODTIPOPRESTACIONPADRE. Results are sorted by name.
            var lista = _contexto.TipoPrestacion_MPE.Where(x => x.CODTIPOPRESTACIONPADRE == (codTipoPrestacionPadre ?? CODTIPOPRESTACIONPADRE)).OrderBy(x => x.TIPOPRESTACION).ToList();
            return lista;
        }

        // Summary:
        //     Obtiene un lista de tipos de trámite
        //
        // Returns:
        //     lista de tipos de tramite
        public List<TipoTramite_MPE> ObtenerListaTipoTramite()
        {
            var lista = _contexto.TipoTramite_MPE.OrderBy(x => x.TIPOTRAMITE).ToList();
            return lista;
        }

        // Summary:
        //     Obtiene el tipo de trámite propio al enviarse
        //
        // Returns:
        //     tipo de tramite
        public TipoTramite_MPE ObtenerTipoTramite(decimal codTipoTramite)
        {
            // Returns null for an unknown code.
            var tipo = _contexto.TipoTramite_MPE.FirstOrDefault(x => x.CODTIPOTRAMITE == codTipoTramite);
            return tipo;
        }

        // Summary:
        //     Obtiene un lista de tipos de cuenta bancaria
        //
        // Returns:
        //     lista de tipos de cuentas bancarias
        public List<CuentaTipo_MPE> ObtenerListaTipoCuenta()
        {
            var lista = _contexto.CuentaTipo_MPE.OrderBy(x => x.CUENTATIPO).ToList();
            return lista;
        }

        // Summary:
        //     Inserta la informacion de un beneficiario en la tabla BENEFICIARIOEDUCACION
        //
        // Parameters:
        //   beneficiarioEducacion:
        //         objeto con la informacion del beneficiario
        public void InsertarBeneficiarioEducacion(BeneficiarioEducacion beneficiarioEducacion)
        {
            // The key is computed from the current maximum and assigned before Add. The incoming
            // object's own CODBENEFICIARIOSOLICITUD is always replaced.
            beneficiarioEducacion.CODBENEFICIARIOSOLICITUD = ObtenerConsecutivoBeneficiarioEducacion();
            _contexto.BeneficiarioEducacion.Add(beneficiarioEducacion);
            _contexto.SaveChanges();
        }

        // Summary:
        //     Actualiza la informacion de un beneficiario de educacion
        //
        // Parameters:
        //   beneficiarioEducacion:
        //         objeto con la informacion del beneficiario
        public void ActualizarBeneficiarioEducacion(BeneficiarioEducacion beneficiarioEducacion)
        {
            var infoEditar = _contexto.BeneficiarioEducacion.FirstOrDefault(x => x.CODBENEFICIARIOSOLICITUD == beneficiarioEducacion.CODBENEFICIARIOSOLICITUD);
            // An unknown beneficiary is ignored without error and no save happens.
            if (infoEditar != null)
            {
                infoEditar.CODTIPODOCUMENTO = beneficiarioEducacion.CODTIPODOCUMENTO;
                infoEditar.NUMDOCUMENTO = beneficiarioEducacion.NUMDOCUMENTO;
                infoEditar.NOMBRECOMPLETO = beneficiarioEducacion.NOMBRECOMPLETO;
                infoEditar.CODBANCO = beneficiarioEducacion.CODBANCO;
                infoEditar.CODCUENTATIPO = beneficiarioEducacion.CODCUENTATIPO;
                infoEditar.NUMCUENTA = beneficiarioEducacion.NUMCUENTA;
                infoEditar.EMAIL = beneficiarioEducacion.EMAIL;
                infoEditar.NITTERCERO = beneficiarioEducacion.NITTERCERO;
                infoEditar.VALOR = beneficiarioEducacion.VALOR;
                infoEditar.NOMBRETERCERO = beneficiarioEducacion.NOMBRETERCERO;
                infoEditar.FECHAINGRESO = beneficiarioEducacion.FECHAINGRESO;
                infoEditar.CODPARENTESCO = beneficiarioEducacion.CODPARENTESCO;
                _contexto.SaveChanges();
            }
        }

        // Summary:
        //     Obtiene la secuencia a insertar para el ID de los registros de la tabla BENEFICIARIOEDUCACION
        public decimal ObtenerConsecutivoBeneficiarioEducacion()
        {
            // Starts at zero so that an empty table yields 1 as the first consecutive.
            decimal ultimoBeneficiarioSol = 0;
            // Any is checked first because Max over an empty set of non-nullable decimals throws
            // in LINQ to Entities. For example, an existing maximum of 41 returns 42.
            if (_contexto.BeneficiarioEducacion.Any())
                ultimoBeneficiarioSol = _contexto.BeneficiarioEducacion.Max(x => x.CODBENEFICIARIOSOLICITUD);
            return ultimoBeneficiarioSol + 1;
        }

        // Summary:
        //     Elimina un educativo determinado
        //
        // Parameters:
        //   codBeneficiarioSolicitud:
        //         codigo del educativo a eliminar
        public void EliminarBeneficiarioEducacion(decimal codBeneficiarioSolicitud)
        {
            var beneficiario = _contexto.BeneficiarioEducacion.FirstOrDefault(x => x.CODBENEFICIARIOSOLICITUD == codBeneficiarioSolicitud);
            // The beneficiary must exist. Passing a null entity to Remove throws, so an unknown
            // code fails here.
            _contexto.BeneficiarioEducacion.Remove(beneficiario);
            _contexto.SaveChanges();
        }

        // Summary:
        //     Obtiene un educativo en específico
        //
        // Parameters:
        //   codBeneficiarioSolicitud:
        //         codigo del beneficiario solicitud
        //
        // Returns:
        //     informacion del beneficiario educativo
        public BeneficiarioEducacion SeleccionarBeneficiarioEducacion(decimal codBeneficiarioSolicitud)
        {
            var beneficiario = _contexto.BeneficiarioEducacion.FirstOrDefault(x => x.CODBENEFICIARIOSOLICITUD == codBeneficiarioSolicitud);
            return beneficiario;
        }

        // Summary:
        //     Actuliza la característica suspendido
        //
        // Parameters:
        //   codBeneficiarioSolicitud:
        //         codigo del beneficiario solicitud
        //
        //   suspendido:
        //         true o false, si esta suspendido
        public void ActualizarSuspendido(decimal codBeneficiarioSolicitud, string suspendido)
        {
            var beneficiario = _contexto.BeneficiarioEducacion.FirstOrDefault(x => x.CODBENEFICIARIOSOLICITUD == codBeneficiarioSolicitud);
            // An unknown beneficiary is ignored without error.
            if (beneficiario != null)
            {
                // The flag is stored as the given string, with no conversion or check.
                beneficiario.SUSPENDIDO = suspendido;
                _contexto.SaveChanges();
            }
        }
    }
}
