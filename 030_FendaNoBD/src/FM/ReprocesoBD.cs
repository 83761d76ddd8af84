/*
 * Stores and reads reprocess records for payment schedules (cronogramas) and their detail rows in
 * the FM context, and finds each entity's Oracle connection so its own database can be reached.
 * Connection lookup runs from prestación económica or prestación to entidad to conexión;
 * ObtenerCadenaConexion then decrypts the stored password with Desencriptar and builds a
 * connection string, which the protected ObtenerContexto* helpers turn into a new
 * PEParticularContexto. A reprocess header must exist for a cronograma before InsertarDetalle can
 * add rows to it, and new keys come from max-plus-one counters. Devolver, ActualizarDetalle and
 * CrearReprocesoItem change or package detail rows for derived classes.
 */
using FendaNo.BD.Contexto;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PP;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.FM
{
    /// <summary>
    /// Shares the FM, PE and pension contexts of one Motor, so every SaveChanges here also writes
    /// any pending changes other code made on the same context; the protected helpers are meant for
    /// derived classes.
    /// </summary>
    public class ReprocesoBD : BaseBD
    {
        /// <summary>
        /// Bd de FM
        /// </summary>
        public readonly FMContexto _FMContexto;
        /// <summary>
        /// Holds the PrestacionEconomica_MPE, Prestacion_MPE, AliasNumeroDet_MH and
        /// TipoDocumento_MPP sets queried below; Devolver saves observations through it.
        /// </summary>
        public readonly PEContexto _PEContexto;
        /// <summary>
        /// Fallback source of the bank list when an entity's own database cannot be reached.
        /// </summary>
        public readonly PensionadoContexto _pensionadoContexto;

        public readonly CronogramaBD _cronogramaBD;
        /// <summary>
        /// Lookups of prestación económica, entidad and conexión are delegated to this helper,
        /// built on the same Motor.
        /// </summary>
        public readonly PrestacionEconomicaBD _prestacionEconomicaBD;
        /// <summary>
        /// Key for Desencriptar; it is used as the decimal character codes of its characters, not
        /// as the characters themselves.
        /// </summary>
        const string CLAVE_PRIVADA = "<CLAVE_PRIVADA>";


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="motor">Motor</param>
        public ReprocesoBD(Motor motor) : base(motor)
        {
            // The contexts are taken from the Motor rather than created, so this class shares them
            // with other code on the same Motor; the two helper BD objects are new per instance.
            _FMContexto = motor.FMContexto;
            _PEContexto = motor.PEContexto;
            _cronogramaBD = new CronogramaBD(motor);
            _prestacionEconomicaBD = new PrestacionEconomicaBD(motor);
            _pensionadoContexto = motor.PensionadoContexto;
        }


        /// <summary>
        /// Selecciona Prestacion
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo</param>
        /// <returns>PrestacionEconomica_MPE</returns>
        public PrestacionEconomica_MPE Seleccionar(decimal codPrestacionEconomica)
		{
			// Synchronous lookup by economic-benefit code; returns null when no row matches, which
			// Devolver checks.
			return _PEContexto.PrestacionEconomica_MPE
				.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
		}

        /// <summary>
        /// Devuelve cadena de conexion
        /// </summary>
        /// <param name="conexion"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public string ObtenerCadenaConexion(Conexion_MH conexion, Settings_M settings)
        {
            // The stored password is decrypted on every call; CLAVEBD must be an even-length hex
            // string or Desencriptar throws.
            var clave = Desencriptar(conexion.CLAVEBD);
            // Mode 1 uses CADENACONEXION as it is; any other value uses the report string, which
            // is stored in JDBC thin form.
            if (settings.ModoConexion == 1)
            {
                return $"{conexion.CADENACONEXION};User Id={conexion.USUARIOBD};Password={clave}";
            }
            else
            {
                // Swaps the JDBC prefix for an ADO.NET data source, e.g.
                // "jdbc:oracle:thin:@host:1521/svc" becomes "Data Source=host:1521/svc;User
                // Id=…;Password=…".
                return $"{conexion.CADENACONEXIONRPT.Replace("jdbc:oracle:thin:@", "Data Source=")};User Id={conexion.USUARIOBD};Password={clave}";
            }


        }

        /// <summary>
        /// Reverses a hex-encoded repeating-key XOR: each pair of hex digits is one output
        /// character, and the trailing whitespace of the result is trimmed.
        /// </summary>
        public static string Desencriptar(string entrada)
        {

            var clave = CLAVE_PRIVADA;
            string caracter;
            string procesado = "";
            string clavecreada = "";
            int j = 0;
            // Expands the key into the decimal codes of its characters; a key "AB" would give
            // "6566".
            for (int p = 0; p < clave.Length; p++)
                clavecreada = clavecreada + (int)(clave[p]);

            for (int i = 0; i < entrada.Length; i += 2)
            {
                // Takes two hex digits at a time, so an odd-length input makes Substring throw on
                // its last pair.
                caracter = entrada.Substring(i, 2);
                short test = Convert.ToInt16(caracter, 16);
                // El valor encriptado viene expresado como su equivalente hexadecimal (base 16)

                int codigoascii = clavecreada[j];
                j++;
                // The index wraps so the key repeats over inputs longer than the expanded key.
                if (j >= clavecreada.Length)
                {
                    j = 0;
                }
                // Worked case with key "AB": pair "77" is 119, the first key digit '6' is 54, and
                // 54 XOR 119 = 65, which is 'A'.
                int numeroXor = codigoascii ^ test;
                procesado += (char)(numeroXor);
            }
            return procesado.TrimEnd();
        }



        /// <summary>
        /// Resolves connection data in three steps and throws ApplicationException naming the first
        /// step with no match, so it never returns null.
        /// </summary>
        public async Task<Conexion_MH> ObtenerConexionAsync(decimal codPrestacionEconomica)
        {
            var prestacionEconomica = await SeleccionarAsync(codPrestacionEconomica);
            if (prestacionEconomica == null)
                throw new ApplicationException($"No se encontró una prestación con código {codPrestacionEconomica}");


            var entidad = await SeleccionarEntidadAsync(prestacionEconomica.CODENTIDAD);
            if (entidad == null)
                throw new ApplicationException($"No se encontró una entidad con código {prestacionEconomica.CODENTIDAD}");


            var conexion = await SeleccionarConexionAsync(entidad.CODCONEXION);
            if (conexion == null)
                throw new ApplicationException($"Error obteniendo la cadena de conexión de la entidad");
            return conexion;
        }

        /// <summary>
        /// Same chain as ObtenerConexionAsync, but the first step reads Prestacion_MPE by
        /// CODPRESTACION instead of the economic-benefit table.
        /// </summary>
        public async Task<Conexion_MH> ObtenerConexionAsyncPrestaciones(decimal codPrestacion)
        {
            var prestacion = await SeleccionarAsyncPrestacion(codPrestacion);
            if (prestacion == null)
                throw new ApplicationException($"No se encontró una prestación con código {codPrestacion}");


            var entidad = await SeleccionarEntidadAsync(prestacion.CODENTIDAD);
            if (entidad == null)
                throw new ApplicationException($"No se encontró una entidad con código {prestacion.CODENTIDAD}");


            var conexion = await SeleccionarConexionAsync(entidad.CODCONEXION);
            if (conexion == null)
                throw new ApplicationException($"Error obteniendo la cadena de conexión de la entidad");
            return conexion;
        }

        public async Task<PrestacionEconomica_MPE> SeleccionarAsync(decimal codPrestacionEconomica)
        {
            return await _prestacionEconomicaBD.SeleccionarAsync(codPrestacionEconomica);
        }

        /// <summary>
        /// Reads straight from the PE context, unlike the other Seleccionar methods, which go
        /// through _prestacionEconomicaBD.
        /// </summary>
        private async Task<Prestacion_MPE> SeleccionarAsyncPrestacion(decimal codPrestacion)
        {
            return await _PEContexto.Prestacion_MPE
                .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);
        }

        public async Task<Entidad_MH> SeleccionarEntidadAsync(decimal codEntidad)
        {
            return await _prestacionEconomicaBD.SeleccionarEntidadAsync(codEntidad);
        }

        public async Task<Conexion_MH> SeleccionarConexionAsync(string codConexion)
        {
            return await _prestacionEconomicaBD.SeleccionarConexionAsync(codConexion);
        }

        /// <summary>
        /// Insertar reproceso
        /// </summary>
        /// <param name="codCronograma">Cronograma</param>
        /// <param name="voucher">voucher</param>
        /// <returns>Insertar</returns>
        public async Task<ReprocesoCronograma_MFM> Insertar(decimal codCronograma, string voucher)
        {
            // The cronograma must exist: its CODTIPOCRONOGRAMA is copied onto the new header, and
            // a missing row makes that read throw.
            var parametros = _FMContexto.Cronograma_MFM.FirstOrDefault(x => x.CODCRONOGRAMA == codCronograma);
            var reproceso = _FMContexto.ReprocesoCronograma_MFM.FirstOrDefault(x=>x.CODCRONOGRAMA==codCronograma);
            if (reproceso != null)
            {
                return reproceso;
            }
            var reprocesoCronograma = new ReprocesoCronograma_MFM();
            // Key is the current maximum plus one, read before the insert; the row is saved at
            // once so the next call sees it.
            reprocesoCronograma.CODREPROCESOCRONOGRAMA = await ObtenerConsecutivoReprocesoCronograma();
            reprocesoCronograma.CODCRONOGRAMA = codCronograma;
            reprocesoCronograma.CODTIPOCRONOGRAMA = parametros.CODTIPOCRONOGRAMA;
            reprocesoCronograma.VOUCHER = voucher;
            var rep = reprocesoCronograma;
            _FMContexto.ReprocesoCronograma_MFM.Add(rep);
            _FMContexto.SaveChanges();
            return rep;
        }

        /// <summary>
        /// Insertar detalle
        /// </summary>
        /// <param name="item">Item</param>
        /// <returns>Insertar</returns>
        public async Task InsertarDetalle(ReprocesoItem item)
		{
            var repCron = _FMContexto.ReprocesoCronograma_MFM.FirstOrDefault(x => x.CODCRONOGRAMA == item.Prestacion.CodCronograma);
            var reprocesoCronogramaDet = new ReprocesoCronogramaDet_MFM();

            reprocesoCronogramaDet.CODREPROCESOCRONOGRAMADET = await ObtenerConsecutivoReprocesoCronogramaDet();
            reprocesoCronogramaDet.CODREPROCESOCRONOGRAMA = repCron.CODREPROCESOCRONOGRAMA;
            reprocesoCronogramaDet.CODPRESTACION = item.Prestacion.CodPrestacion;
            reprocesoCronogramaDet.CODBENEFICIARIO = item.Prestacion.CodAuxilioBeneficiario;
            reprocesoCronogramaDet.CODEMPLEADO = item.Prestacion.CodEmpleado;
            reprocesoCronogramaDet.NUMERODOCUMENTO = item.Prestacion.NumeroDocumento;
            reprocesoCronogramaDet.CODBANCO = item.Prestacion.CodBanco;
            reprocesoCronogramaDet.NUMEROCUENTA = item.Prestacion.NumeroCuenta;
            // Both text fields are parsed with decimal.Parse under the current culture, so a null
            // or non-numeric value throws before anything is added.
            reprocesoCronogramaDet.TIPOCUENTA = decimal.Parse(item.TipoCuenta);
            reprocesoCronogramaDet.VALOR = decimal.Parse(item.ValorGiro);
            reprocesoCronogramaDet.ESTADO = item.Estado;
            reprocesoCronogramaDet.CONCEPTO = item.Concepto;
            reprocesoCronogramaDet.CAUSARECHAZO = item.CausaRechazo;
            reprocesoCronogramaDet.FECHAPROCESO = item.FechaPago;
            // The reprocess date and user come from the server clock and the Motor, not from the
            // item.
            reprocesoCronogramaDet.FECHAREPROCESO = DateTime.Now;
            reprocesoCronogramaDet.USUARIO = Motor.Usuario;
            var rep = reprocesoCronogramaDet;
            _FMContexto.ReprocesoCronogramaDet_MFM.Add(rep);
            _FMContexto.SaveChanges();


        }

        /// <summary>
        /// Returns 1 on an empty table, otherwise max + 1, e.g. a largest key of 41 gives 42; the
        /// Any check avoids MaxAsync on an empty set.
        /// </summary>
        private async Task<decimal> ObtenerConsecutivoReprocesoCronograma()
        {
            decimal consecutivo = 0;
            if (await _FMContexto.ReprocesoCronograma_MFM.AnyAsync())
            {
                consecutivo = await _FMContexto.ReprocesoCronograma_MFM
                    .MaxAsync(x => x.CODREPROCESOCRONOGRAMA);
            }
           return consecutivo + 1;
        }

        /// <summary>
        /// Same max-plus-one rule as the header counter, over the detail table.
        /// </summary>
        private async Task<decimal> ObtenerConsecutivoReprocesoCronogramaDet()
        {
            decimal consecutivo = 0;
            if (await _FMContexto.ReprocesoCronogramaDet_MFM.AnyAsync())
            {
                consecutivo = await _FMContexto.ReprocesoCronogramaDet_MFM
                    .MaxAsync(x => x.CODREPROCESOCRONOGRAMADET);
            }

            return consecutivo + 1;
        }


        public ReprocesoCronogramaDet_MFM obtenerReprocesoDet(decimal codReprocesoDet)
        {
            return _FMContexto.ReprocesoCronogramaDet_MFM.FirstOrDefault(x => x.CODREPROCESOCRONOGRAMADET == codReprocesoDet);
        }

        public List<ReprocesoCronogramaDet_MFM> obtenerReprocesoDetLista(decimal codReproceso)
        {
            return _FMContexto.ReprocesoCronogramaDet_MFM.Where(x => x.CODREPROCESOCRONOGRAMA == codReproceso).ToList();
        }

        public ReprocesoCronograma_MFM obtenerReproceso(decimal codReproceso)
        {
            return _FMContexto.ReprocesoCronograma_MFM.FirstOrDefault(x => x.CODREPROCESOCRONOGRAMA == codReproceso);
        }

        public ReprocesoCronograma_MFM obtenerReprocesoCodCronograma(decimal codCronograma)
        {
            return _FMContexto.ReprocesoCronograma_MFM.FirstOrDefault(x => x.CODCRONOGRAMA == codCronograma);
        }

        /// <summary>
        /// Expects the detail row to exist; its header key is read without a null check.
        /// </summary>
        public ReprocesoCronograma_MFM obtenerReprocesoCodReprocesoDet(decimal codReprocesoDet)
        {
            var reprocesoDet = _FMContexto.ReprocesoCronogramaDet_MFM.FirstOrDefault(x => x.CODREPROCESOCRONOGRAMADET == codReprocesoDet);
            return _FMContexto.ReprocesoCronograma_MFM.FirstOrDefault(x => x.CODREPROCESOCRONOGRAMA == reprocesoDet.CODREPROCESOCRONOGRAMA);
        }


        public string CargarDatosAlias(string codAliasNumero, string codEntrada)
        {

            var alias = _PEContexto.AliasNumeroDet_MH.Where(x => x.CODALIASNUMERO.Contains(codAliasNumero) &&
                x.CODENTRADA.Contains(codEntrada));

            if (alias == null)
                return "";
            return "";

        }

        /// <summary>
        /// Links a detail row to the cronograma it was re-issued in; an unknown detail key is
        /// ignored, and null clears the link.
        /// </summary>
        public void actualizarNuevoCronogramaReprocesoDet(decimal codReprocesoDet, decimal? codCronograma)
        {
            var reprocesoDet = _FMContexto.ReprocesoCronogramaDet_MFM.FirstOrDefault(x => x.CODREPROCESOCRONOGRAMADET == codReprocesoDet);
            if (reprocesoDet == null)
                return;
            reprocesoDet.CODCRONOGRAMANUEVO = codCronograma;
            _FMContexto.SaveChanges();
        }

        public TipoDocumento_MPP ObtenerTipoDocumento(decimal codTipoDocumento)
        {
            return _PEContexto.TipoDocumento_MPP.FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento);
        }

        public async Task<Conexion_MH> ObtenerConexionAsyncXEntidad(decimal codEntidad)
        {
            var entidad = await SeleccionarEntidadAsync(codEntidad);
            if (entidad == null)
                throw new ApplicationException($"No se encontró una entidad con código {codEntidad}");


            var conexion = await SeleccionarConexionAsync(entidad.CODCONEXION);
            if (conexion == null)
                throw new ApplicationException($"Error obteniendo la cadena de conexión de la entidad");
            return conexion;
        }

        /// <summary>
        /// The timestamp is set only when the row exists, but SaveChanges runs either way and
        /// commits any other pending changes on the context.
        /// </summary>
        public void ActualizarFechaEnvioNotificacion(int codReprocesoDet)
        {
            var reprocesoDet = _FMContexto.ReprocesoCronogramaDet_MFM.FirstOrDefault(x => x.CODREPROCESOCRONOGRAMADET == codReprocesoDet);
            if (reprocesoDet != null)
            {
                reprocesoDet.FECHAENVIONOTIFICACION = DateTime.Now;
            }
            _FMContexto.SaveChanges();
        }


        /// <summary>
        /// Reprocessing is allowed only for schedule types listed in the REPHABPRES setting; e.g.
        /// CODSALIDA "3,7" allows types 3 and 7, and type 5 throws.
        /// </summary>
        public void ValidarPrestacionHabilitada(Cronograma_MFM cronograma)
        {
            var configuracion = _PEContexto.AliasNumeroDet_MH.FirstOrDefault(x => x.CODENTRADA == "REPHABPRES");
            if (configuracion != null)
            {
                // Every comma-separated entry must be a number; a blank entry, as in "3,,7", makes
                // decimal.Parse throw.
                var tiposCronogramaHabilitados = configuracion.CODSALIDA.Split(',').Select(decimal.Parse).ToList();
                if (!tiposCronogramaHabilitados.Contains(cronograma.CODTIPOCRONOGRAMA))
                {
                    throw new ApplicationException("No esta habilitado este tipo de prestación para reproceso. Codigo configuración REPHABPRES");
                }
            }
            else
                throw new ApplicationException("No esta habilitado este tipo de prestación para reproceso. Codigo configuración REPHABPRES");

        }

        public TipoDocumentoHomologo_MFM ObtenerHomologoPorTipoDocumento(decimal codTipoDocumentoHomologo, decimal codTipoBanco)
        {
            return _FMContexto.TipoDocumentoHomologo_MFM.FirstOrDefault(x=>x.CODTIPODOCUMENTOHOMOLOGO== codTipoDocumentoHomologo && x.CODTIPOBANCO == codTipoBanco);
        }
        /// <summary>
        /// Blocks on the async lookup with .Result, so a missing record surfaces wrapped in an
        /// AggregateException; each call builds a new context for the caller.
        /// </summary>
        protected PEParticularContexto ObtenerContextoXPrestacion(decimal codPrestacion)
        {
            // Obtener conexión para esta prestación económica
            var conexion = ObtenerConexionAsync(codPrestacion).Result;
            var cadena = ObtenerCadenaConexion(conexion, Motor.Settings);
            return new PEParticularContexto(cadena, Motor.Settings);
        }

        /// <summary>
        /// Same as ObtenerContextoXPrestacion, but starts from a Prestacion_MPE code.
        /// </summary>
        protected PEParticularContexto ObtenerContextoXPrestacionPE(decimal codPrestacion)
        {
            // Obtener conexión para esta prestación
            var conexion = ObtenerConexionAsyncPrestaciones(codPrestacion).Result;
            var cadena = ObtenerCadenaConexion(conexion, Motor.Settings);
            return new PEParticularContexto(cadena, Motor.Settings);
        }

        /// <summary>
        /// Starts from the entity directly, skipping the benefit lookup.
        /// </summary>
        protected PEParticularContexto ObtenerContextoXEntidad(decimal codEntidad)
        {
            // Obtener conexión para esta entidad
            var conexion = ObtenerConexionAsyncXEntidad(codEntidad).Result;
            var cadena = ObtenerCadenaConexion(conexion, Motor.Settings);
            return new PEParticularContexto(cadena, Motor.Settings);
        }

        /// <summary>
        /// Any failure, whether a missing record, a decryption or parse error, or an unreachable
        /// database, falls back to the bank list of the pension context.
        /// </summary>
        public IEnumerable<Banco_MH> CargarListaBanco(decimal codPrestacion)
        {
            try
            {
                var bdParticular = ObtenerContextoXPrestacion(codPrestacion);
                var banco = bdParticular.Banco_MH.ToList();
                return banco;
            }
            catch (Exception)
            {
                var banco = _pensionadoContexto.Banco_MH.ToList();
                return banco;
            }
        }

        /// <summary>
        /// Devuelve la fila rechazada a la secretaría (SED): el detalle queda en "S" con la observación.
        /// </summary>
        public void DevolverSed(ReprocesoDevolucionSed devolucion)
        {
            Devolver(devolucion, "S");
        }

        /// <summary>
        /// Devuelve la fila rechazada al solicitante: el detalle queda en "D" con la observación.
        /// </summary>
        public void DevolverSolicitante(ReprocesoDevolucionSed devolucion)
        {
            Devolver(devolucion, "D");
        }

        /// <summary>
        /// Two separate saves: the FM state change is committed before the PE observation, so a
        /// failure in the second leaves the first in place.
        /// </summary>
        private void Devolver(ReprocesoDevolucionSed devolucion, string estado)
        {
            // The detail row must exist; its state is set without a null check.
            var detalle = obtenerReprocesoDet(devolucion.CodReprocesoDet);
            detalle.ESTADO = estado;
            _FMContexto.SaveChanges();
            // The detail's CODPRESTACION is looked up as an economic-benefit code; if none
            // matches, only the state change is kept.
            var prestacion = Seleccionar(detalle.CODPRESTACION);
            if (prestacion != null)
            {
                prestacion.OBSERVACIONES = devolucion.Observacion;
                _PEContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Saves the corrected payment data (bank, account and account type) on the reprocess detail row.
        /// </summary>
        protected void ActualizarDetalle(ReprocesoCronogramaDet_MFM detalle, AuxilioBeneficiario_M modelo)
        {
            detalle.CODBANCO = modelo.CodBanco;
            detalle.NUMEROCUENTA = modelo.NumeroCuenta;
            // An empty or null account type keeps the stored value; a non-numeric one throws
            // before SaveChanges.
            detalle.TIPOCUENTA = string.IsNullOrEmpty(modelo.CodCuentaTipo) ? detalle.TIPOCUENTA : decimal.Parse(modelo.CodCuentaTipo);
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// The item of one reprocess detail row, as the five Reproceso*BD classes build it; each hands in its own beneficiary.
        /// </summary>
        protected ReprocesoItem CrearReprocesoItem(ReprocesoCronogramaDet_MFM detalle, ReprocesoCronograma_MFM reproceso, string codCronogramaTexto, AuxilioBeneficiario_M beneficiario)
        {
            // Numeric columns are turned back into text here, and a null TIPOCUENTA gives a null
            // TipoCuenta, which InsertarDetalle's decimal.Parse would reject.
            return new ReprocesoItem
            {
                CodReproceso = detalle.CODREPROCESOCRONOGRAMA,
                CodReprocesoDet = detalle.CODREPROCESOCRONOGRAMADET,
                CodTipoCronograma = reproceso.CODTIPOCRONOGRAMA,
                NumDocumentoBeneficiario = detalle.NUMERODOCUMENTO,
                NumCuenta = detalle.NUMEROCUENTA,
                TipoCuenta = detalle.TIPOCUENTA?.ToString(),
                ValorGiro = detalle.VALOR.ToString(),
                Estado = detalle.ESTADO,
                Concepto = detalle.CONCEPTO,
                CausaRechazo = detalle.CAUSARECHAZO,
                FechaPago = detalle.FECHAPROCESO,
                CronogramaTexo = codCronogramaTexto,
                ReprocesoCronogramaDet = detalle,
                ReprocesoCronograma = reproceso,
                Beneficiario = beneficiario
            };
        }
    }
}
