/*
 * Manages bank accounts attached to benefit links (vinculaciones). It reads lists and single
 * accounts through CuentaBancariaBD, maps CuentaBancaria_M view models to CuentaBancaria_MPP rows,
 * and writes them back. Creation and update both pass the model by reference through
 * ValidarCuentaBancaria, which can rewrite its document and person-type fields, so validation has
 * to run before mapping. Imports take another path: they find every vinculación sharing a
 * document, check field formats and catalog existence, resolve the account type from its text, and
 * insert one row per vinculación. Optional checks are switched on by the Motor configuration keys
 * CBSUCOBL, CBPERVININ, CBVALCRON and CBCTIPOS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Comun;
using CuentaTipo_MPE = FendaNo.Modelo.PE.TO.CuentaTipo_MPE_TO;

namespace EvbeLio.PP.Proceso
{
    public class CuentaBancariaPrc : BasePrc
    {
        private readonly CuentaBancariaBD _cuentaBancariaBd;

        public CuentaBancariaPrc(Motor MotorBD) : base(MotorBD)
        {
            _cuentaBancariaBd = new CuentaBancariaBD(Motor);
        }
        
        /// <summary>
        /// Función para cargar listado de representantes de una prestación.
        /// </summary>
        /// <param name="numVinculacion">Número de vinculación de la prestación.</param>
        public List<PensionadoRepresentanteItem_M> CargarListaRepresentantes(decimal numVinculacion)
        {
            return _cuentaBancariaBd.ObtenerRepresentantesVinculacion(numVinculacion);
        }

        public DatosPrestacionBancaria_M CargarDatosPrestacion(decimal numVinculacion)
        {
            return _cuentaBancariaBd.CargarDatosPrestacion(numVinculacion);
        }
        
        /// <summary>
        /// Función para cargar filtro con listado de cuentas bancarias.
        /// </summary>
        /// <param name="modelo"></param>
        public void CargarFiltro(CuentaBancariaFiltro_M modelo)
        {
            // The filter model carries both the criteria and the result: the list found is written
            // back into its FiltroLista.
            modelo.FiltroLista = _cuentaBancariaBd.ObtenerCuentasBancarias(modelo);
        }

        public CuentaBancaria_M ObtenerCuentaBancaria(decimal codCuentaBancaria)
        {
            // The row read by code is expanded into the edit model, and the employee code is
            // looked up separately from the row's NUMVINCULACION.
            var cuentaBancaria = _cuentaBancariaBd.ObtenerCuentaBancaria(codCuentaBancaria);
            var codEmpleado = ObtenerCodEmpleado(cuentaBancaria.NUMVINCULACION);
            
            // NumDocumento is joined as "type-number", so CODTIPODOCUMENTO 1 and NUMERODOCUMENTO
            // "12345" give "1-12345", the same shape that the else branch of ValidarCuentaBancaria
            // splits apart. A blank CODCUENTATIPO becomes null instead of raising a conversion
            // error.
            var cuentaBancariaModelo = new CuentaBancaria_M
            {
                CodEmpleado = codEmpleado,
                CodCuentaBancaria = cuentaBancaria.CODCUENTABANCARIA,
                NumVinculacion = cuentaBancaria.NUMVINCULACION,
                NumDocumento = string.Join("-", cuentaBancaria.CODTIPODOCUMENTO, cuentaBancaria.NUMERODOCUMENTO),
                TipoPersona = cuentaBancaria.TIPOPERSONA,
                NumCuenta = cuentaBancaria.NUMCUENTA,
                CodCiudad = cuentaBancaria.CODCIUDAD,
                CodBanco = cuentaBancaria.CODBANCO,
                CodBancoSucursal = cuentaBancaria.CODBANCOSUCURSAL,
                CodCuentaTipo = string.IsNullOrWhiteSpace(cuentaBancaria.CODCUENTATIPO)
                    ? (decimal?)null
                    : Convert.ToDecimal(cuentaBancaria.CODCUENTATIPO),
                CodEstadoCuentaBancaria = cuentaBancaria.CODESTADOCUENTABANCARIA,
                FechaIni = cuentaBancaria.FECHAINI,
                FechaFin = cuentaBancaria.FECHAFIN,
                Observaciones = cuentaBancaria.OBSERVACIONES
            };
            
            // NumVinculacion.Value throws InvalidOperationException if the row had no vinculación.
            cuentaBancariaModelo.DatosPrestacion = CargarDatosPrestacion(cuentaBancariaModelo.NumVinculacion.Value);
            
            return cuentaBancariaModelo;
        }
        
        /// <summary>
        /// Función para crear registro de cuenta bancaria.
        /// </summary>
        /// <param name="cuentaBancaria">Objeto entidad de cuenta bancaria.</param>
        public void CrearCuentaBancaria(CuentaBancaria_M cuentaBancaria)
        {
            // This runs before mapping because it may replace CodTipoDocumento, NumDocumento and
            // TipoPersona on the model; any exception it throws stops the creation.
            ValidarCuentaBancaria(ref cuentaBancaria);
            
            // The .Value reads throw when NumVinculacion, CodBanco, CodCuentaTipo, FechaIni or
            // CodEstadoCuentaBancaria is null. Both the creation and the modification audit fields
            // get the current user and the current time.
            var entidadDB = new CuentaBancaria_MPP
            {
                NUMCUENTA = cuentaBancaria.NumCuenta,
                NUMVINCULACION = cuentaBancaria.NumVinculacion.Value,
                CODTIPODOCUMENTO = cuentaBancaria.CodTipoDocumento,
                NUMERODOCUMENTO = cuentaBancaria.NumDocumento,
                TIPOPERSONA = cuentaBancaria.TipoPersona,
                CODCIUDAD = cuentaBancaria.CodCiudad,
                CODBANCO = cuentaBancaria.CodBanco.Value,
                CODBANCOSUCURSAL = cuentaBancaria.CodBancoSucursal,
                CODCUENTATIPO = cuentaBancaria.CodCuentaTipo.Value.ToString(),
                FECHAINI = cuentaBancaria.FechaIni.Value,
                FECHAFIN = cuentaBancaria.FechaFin,
                OBSERVACIONES = cuentaBancaria.Observaciones,
                CODESTADOCUENTABANCARIA = cuentaBancaria.CodEstadoCuentaBancaria.Value,
                
                USUARIOCREACION = Motor.Certificado.Usuario,
                FECHACREACION = DateTime.Now,
                USUARIOMODIFICACION = Motor.Certificado.Usuario,
                FECHAMODIFICACION = DateTime.Now
            };
            _cuentaBancariaBd.CrearCuentaBancaria(entidadDB);
        }

        public void CrearCuentasBancariasImportacion(CuentaBancaria_M modeloBase)
        {
            // registrar las cuentas para cada vinculación
            var vinculaciones = ObtenerVinculacionesPorDocumento(modeloBase.CodTipoDocumento.Value,
                modeloBase.NumDocumento);
            
            // An unknown document stops the import before any validation runs or any row is
            // inserted.
            if (vinculaciones.Count == 0) throw new ApplicationException("El pensionado o representante no existe.");
            
            // Format and catalog checks run first. The shared checks then run with esImportacion
            // true, which stops them after the bank-branch rule and leaves the document fields
            // untouched.
            ValidarCamposObligatoriosCorrectos(modeloBase);
            
            ValidarCuentaBancaria(ref modeloBase, true);

            // The account type arrives as text and is turned into its code here, after
            // ValidarCamposObligatoriosCorrectos has confirmed it is one of the admitted names.
            modeloBase.CodCuentaTipo = ObtenerCodigoCuentaTipo(modeloBase.CuentaTipo);

            // The flag is read once and applies to every vinculación; with "S", each vinculación's
            // schedule is checked against FechaIni before its row is inserted.
            var configurarValidarCronograma = Motor.LeerConfiguracion2("CBVALCRON", "N") == "S";

            foreach (var vinc in vinculaciones)
            {
                if(configurarValidarCronograma) ValidarCronograma(vinc.NumVinculacion, modeloBase.FechaIni.Value);
                
                // Each vinculación gets its own row with the same account data, taking
                // NUMVINCULACION and TIPOPERSONA from the match. The repeated-number check ran
                // once before the loop, so all these rows share NumCuenta and CodBanco.
                var entidadDB = new CuentaBancaria_MPP
                {
                    NUMVINCULACION = vinc.NumVinculacion,
                    TIPOPERSONA = vinc.TipoPersona,
                    
                    NUMCUENTA = modeloBase.NumCuenta,
                    CODTIPODOCUMENTO = modeloBase.CodTipoDocumento,
                    NUMERODOCUMENTO = modeloBase.NumDocumento,
                    CODCIUDAD = modeloBase.CodCiudad,
                    CODBANCO = modeloBase.CodBanco.Value,
                    CODBANCOSUCURSAL = modeloBase.CodBancoSucursal,
                    CODCUENTATIPO = modeloBase.CodCuentaTipo.Value.ToString(),
                    FECHAINI = modeloBase.FechaIni.Value,
                    FECHAFIN = modeloBase.FechaFin,
                    OBSERVACIONES = modeloBase.Observaciones,
                    
                    CODESTADOCUENTABANCARIA = 1,           // al crearla, siempre se vuelve ACTIVO.
                
                    USUARIOCREACION = Motor.Certificado.Usuario,
                    FECHACREACION = DateTime.Now,
                    USUARIOMODIFICACION = Motor.Certificado.Usuario,
                    FECHAMODIFICACION = DateTime.Now
                };

                _cuentaBancariaBd.CrearCuentaBancaria(entidadDB);
            }
            
        }

        /// <summary>
        /// Función para actualizar cuenta bancaria.
        /// </summary>
        public void Actualizar(CuentaBancaria_M cuentaBancaria)
        {
            ValidarCuentaBancaria(ref cuentaBancaria);
            
            // Unlike creation, no audit fields are set here, and a null state defaults to 1.
            var entidadDB = new CuentaBancaria_MPP
            {
                CODCUENTABANCARIA = cuentaBancaria.CodCuentaBancaria.Value,
                NUMCUENTA = cuentaBancaria.NumCuenta,
                NUMVINCULACION = cuentaBancaria.NumVinculacion.Value,
                CODTIPODOCUMENTO = cuentaBancaria.CodTipoDocumento,
                NUMERODOCUMENTO = cuentaBancaria.NumDocumento,
                TIPOPERSONA = cuentaBancaria.TipoPersona,
                CODCIUDAD = cuentaBancaria.CodCiudad,
                CODBANCO = cuentaBancaria.CodBanco.Value,
                CODBANCOSUCURSAL = cuentaBancaria.CodBancoSucursal,
                CODCUENTATIPO = cuentaBancaria.CodCuentaTipo.Value.ToString(),
                FECHAINI = cuentaBancaria.FechaIni.Value,
                FECHAFIN = cuentaBancaria.FechaFin,
                OBSERVACIONES = cuentaBancaria.Observaciones,
                CODESTADOCUENTABANCARIA = cuentaBancaria.CodEstadoCuentaBancaria ?? 1
            };
            _cuentaBancariaBd.ActualizarCuentaBancaria(entidadDB);
        }

        /// <summary>
        /// Función para realizar las validaciones de una cuenta bancaria.
        /// </summary>
        /// <param name="cuentaBancaria"></param>
        private void ValidarCuentaBancaria(ref CuentaBancaria_M cuentaBancaria, bool esImportacion = false)
        {
            // The rules run in order for both manual entry and import, and the first one that
            // fails throws ApplicationException.
            if (!Validar.EsNumero(cuentaBancaria.NumCuenta))
            {
                throw new ApplicationException("El número de cuenta debe ser numérico.");
            }
            
            // The duplicate check is keyed by account number and bank and also receives the
            // current CodCuentaBancaria. CodBanco.Value throws if no bank was given.
            if (_cuentaBancariaBd.ValidarNumeroCuentaRepetido(cuentaBancaria.NumCuenta, cuentaBancaria.CodBanco.Value, cuentaBancaria.CodCuentaBancaria))
            {
                throw new ApplicationException($"El número de cuenta {cuentaBancaria.NumCuenta}" +
                                               $" con código banco {cuentaBancaria.CodBanco} ya existe.");
            }
            
            if (!_cuentaBancariaBd.ValidarLongitudPorBanco(cuentaBancaria.CodBanco.Value, cuentaBancaria.NumCuenta))
            {
                throw new ApplicationException("El número de cuenta no cumple con la longitud requerida por el" 
                                               + $" CodBanco: {cuentaBancaria.CodBanco}.");
            }

            // CBSUCOBL holds a comma-separated list of bank codes that require a branch, with "0"
            // as the default. For example, "7,23" yields [7, 23], so bank 23 without
            // CodBancoSucursal is rejected. A non-numeric entry makes decimal.Parse throw
            // FormatException.
            var codigosBancosSucursales =
                Motor.LeerConfiguracion2("CBSUCOBL", "0").Split(',').Select(decimal.Parse).ToArray();

            // Validación campos obligatorios de la cuenta
            if (!cuentaBancaria.CodBancoSucursal.HasValue && codigosBancosSucursales.Contains(cuentaBancaria.CodBanco.Value))
            {
                throw new ApplicationException("El código de banco sucursal es obligatorio" +
                                               " para el código de banco ingresado.");
            }

            // Si es una importación termina el procedimiento ya que las siguientes validaciones no son necesarias
            if (esImportacion) return;
            
            // The checks from here on need a vinculación on the model, which imports instead
            // supply per row.
            if (!cuentaBancaria.NumVinculacion.HasValue)
            {
                throw new ApplicationException("No se cargo la prestación correctamente.");
            }
            
            // With CBPERVININ set to "S", the vinculación must be current in payroll.
            if (Motor.LeerConfiguracion2("CBPERVININ", "N") == "S" &&
                !_cuentaBancariaBd.EsVinculacionVigenteEnNomina(cuentaBancaria.NumVinculacion.Value))
            {
                throw new ApplicationException($"La prestación seleccionada no se encuentra vigente en nómina.");
            }
            
            var configurarValidarCronograma = Motor.LeerConfiguracion2("CBVALCRON", "N") == "S";
            if(configurarValidarCronograma) ValidarCronograma(cuentaBancaria.NumVinculacion.Value, cuentaBancaria.FechaIni.Value);

            // Capturar los valores de la identificación de la cuenta, según el pensionado
            if (string.IsNullOrWhiteSpace(cuentaBancaria.NumDocumento) &&
                (!string.IsNullOrWhiteSpace(cuentaBancaria.TipoPersona) || cuentaBancaria.TipoPersona != "R"))
            {
                var pensionado = _cuentaBancariaBd.ObtenerDatosPensionado(cuentaBancaria.NumVinculacion.Value);

                cuentaBancaria.CodTipoDocumento = pensionado.CodTipoDocumento;
                cuentaBancaria.NumDocumento = pensionado.NumeroDocumento;

                // Only the Pensionado and Beneficiario types map to a person type, P and B; any
                // other value throws ArgumentOutOfRangeException.
                switch ((EnumTipoPensionado) pensionado.CodTipoPensionado)
                {
                    case EnumTipoPensionado.Pensionado: cuentaBancaria.TipoPersona = "P"; break;
                    case EnumTipoPensionado.Beneficiario: cuentaBancaria.TipoPersona = "B"; break;
                    default: 
                        throw new ArgumentOutOfRangeException("", "Tipo de pensionado no válido.");
                }
            }
            else
            {
                // Otherwise NumDocumento is read as "type-number" and the account is marked as a
                // representative, so "1-12345" gives CodTipoDocumento 1 and NumDocumento "12345".
                // A value without '-' throws IndexOutOfRangeException, and a non-numeric type
                // throws FormatException.
                var doc = cuentaBancaria.NumDocumento.Split('-');

                cuentaBancaria.TipoPersona = "R";
                cuentaBancaria.CodTipoDocumento = Convert.ToDecimal(doc[0]);
                cuentaBancaria.NumDocumento = doc[1];
            }
            // Fin de capturar valores
        }
        
        /// <summary>
        /// Looks up the employee of the vinculación and passes the date to
        /// InformacionBancariaPrc.VerificarCronograma, using a short-lived instance on the same
        /// Motor that is disposed right after.
        /// </summary>
        private void ValidarCronograma(decimal numVinculacion, DateTime fechaIni)
        {
            var codEmpleado = ObtenerCodEmpleado(numVinculacion);
            using (var informacionBancariaPrc = new InformacionBancariaPrc(Motor))
            {
                informacionBancariaPrc.VerificarCronograma(codEmpleado, fechaIni);
            }
        }

        /// <summary>
        /// Import-only checks of format and catalog existence on the raw input. The account type
        /// must match one of the CBCTIPOS names exactly, including case, because Contains on a
        /// string array uses ordinal equality.
        /// </summary>
        private void ValidarCamposObligatoriosCorrectos(CuentaBancaria_M cuentaBancaria)
        {
            const string valoresPorDefectoCuentaTipos = "AHORROS,CORRIENTE,VENTANILLA";
            var cuentaTiposAdmitidos = Motor.LeerConfiguracion2("CBCTIPOS", valoresPorDefectoCuentaTipos).Split(',');

            if (!Validar.EsNumero(cuentaBancaria.NumCuenta))
            {
                throw new ApplicationException("El número de cuenta debe ser numérico.");
            }
            
            if (!Validar.EsNumero(cuentaBancaria.CodBanco.ToString()))
            {
                throw new ApplicationException("El código de banco debe ser numérico.");
            }

            _cuentaBancariaBd.ExisteBanco(cuentaBancaria.CodBanco.Value);
            if (cuentaBancaria.CodBancoSucursal != null)
            {
                if (!Validar.EsNumero(cuentaBancaria.CodBancoSucursal.ToString()))
                {
                    throw new ApplicationException("El código de banco sucursal debe ser numérico.");
                }
                
                // The branch code is limited to four characters as printed, so 1234 passes and
                // 12345 is rejected.
                if (cuentaBancaria.CodBancoSucursal.ToString().Length > 4)
                {
                    throw new ApplicationException("El código de banco sucursal no puede tener más de 4 dígitos.");
                }
                
                _cuentaBancariaBd.ExisteBancoSucursal(cuentaBancaria.CodBancoSucursal.Value, cuentaBancaria.CodBanco.Value);
            }

            // The city is optional; a code is checked for format and existence only when one is
            // given.
            if (cuentaBancaria.CodCiudad != null)
            {
                if (!Validar.EsNumero(cuentaBancaria.CodCiudad.ToString()))
                {
                    throw new ApplicationException("El código de ciudad debe ser numérico.");
                }
                
                _cuentaBancariaBd.ExisteCiudad(cuentaBancaria.CodCiudad.Value);
            }
            
            if (!cuentaTiposAdmitidos.Contains(cuentaBancaria.CuentaTipo))
            {
                throw new ApplicationException("El tipo de cuenta no es valido. Solo se permiten los siguientes valores: " 
                                               + valoresPorDefectoCuentaTipos);
            }
        }

        /// <summary>
        /// Matching against the CUENTATIPO catalog ignores case through ToUpper, and a name with no
        /// match falls back to code 1.
        /// </summary>
        private decimal ObtenerCodigoCuentaTipo(string cuentaTipo)
        {
            // seleccionar la lista de tipos de cuenta
            List<CuentaTipo_MPE> cuentaTipos = _cuentaBancariaBd.SeleccionarCuentaTipo();
 
            var cuentaTipoEncontrada = cuentaTipos.FirstOrDefault(x => x.CUENTATIPO.ToUpper() == cuentaTipo.ToUpper())?.CODCUENTATIPO;

            if (cuentaTipoEncontrada != null)
                return Convert.ToDecimal(cuentaTipoEncontrada);
            else
                return 1;
        }

        /// <summary>
        /// Función para obtener el código de empleado de una vinculación.
        /// </summary>
        /// <param name="numVinculacion"></param>
        private decimal ObtenerCodEmpleado(decimal numVinculacion)
        {
            var codEmpleado = _cuentaBancariaBd.ObtenerEmpleado(numVinculacion);
            return codEmpleado;
        }

        public void Eliminar(decimal codCuentaBancaria)
        {
            _cuentaBancariaBd.EliminarCuentaBancaria(codCuentaBancaria);
        }

        /// <summary>
        /// Finds every vinculación tied to a document; the import uses the result to decide how
        /// many rows to create.
        /// </summary>
        public List<VinculacionDatos_M> ObtenerVinculacionesPorDocumento(decimal cuentaBancariaCodTipoDocumento, string cuentaBancariaNumDocumento)
        {
            return _cuentaBancariaBd.ObtenerVinculacionesPorDocumento(cuentaBancariaCodTipoDocumento,
                cuentaBancariaNumDocumento);
        }
    }
}
