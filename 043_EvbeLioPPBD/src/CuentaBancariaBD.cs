using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EvbeLio.EO.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using CuentaTipo_MPE = FendaNo.Modelo.PE.TO.CuentaTipo_MPE_TO;


namespace EvbeLio.PP.BD
{
    /// <summary>
     /// Clase de acceso a datos de las cuentas bancarias de los pensionados
     /// </summary>
    public class CuentaBancariaBD : BaseBD
    {
        


        private PensionadoContexto _contexto;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD"></param>
        public CuentaBancariaBD(Motor MotorBD)
        : base(MotorBD)
        {
            // The context is built from the same engine passed to the base class, so every query
            // here goes through that connection.
            _contexto = new PensionadoContexto(MotorBD);
        }

        /// <summary>
        /// Obtener los representantes activos de un pensionario (por numero vinculacion)
        /// </summary>
        /// <date>2025/12/29</date>
        /// <param name="numVinculacion">Numero de vinculacion del pensionario</param>
        /// <returns>Lista de representates</returns>
        public List<PensionadoRepresentanteItem_M> ObtenerRepresentantesVinculacion(decimal numVinculacion)
        {
            // The inner join drops representatives whose document type has no match in the
            // document type table. Only those in state 1 are listed.
            return _contexto
                .PensionadoRepresentante_MPP.Join(
                    _contexto.TipoDocumento_MPP,
                    pr => pr.CODTIPODOCUMENTO,
                    td => td.CODTIPODOCUMENTO,
                    (pr, td) => new { pr, td }
                )
                .Where(x =>
                    x.pr.NUMVINCULACION == numVinculacion &&
                    x.pr.CODESTADO == 1 //Representante Activo
                ).Select(x => new PensionadoRepresentanteItem_M
                {
                    Codigo = x.pr.CODTIPODOCUMENTO + "-" + x.pr.NUMERODOCUMENTO,
                    Representante = x.pr.NOMBRE1 + " " + x.pr.NOMBRE2 + " " + x.pr.APELLIDO1 + " " + x.pr.APELLIDO2 + " " + "(" + x.td.TIPODOCUMENTO + " " + x.pr.NUMERODOCUMENTO + ")"
                })
               .ToList();
        }

        /// <summary>
        /// Validar si el número de cuenta ya existe para el banco
        /// </summary>
        /// <date>2025/12/29</date>
        /// <param name="numeroCuenta">Numero cuenta a buscar</param>
        /// <param name="CodBanco">Codigo del banco</param>
        /// <param name="codCuentabancaria">Codigo de la cuenta, Opcional si es consulta, Parámetro obligatorio si es actualizacion</param>
        /// <returns></returns>
        public bool ValidarNumeroCuentaRepetido(string numeroCuenta, decimal CodBanco, decimal? codCuentabancaria = null)
        {
            // A null code counts any account with this number at this bank as a duplicate. On
            // update, passing the account's own code excludes it, so saving an unchanged number is
            // not flagged.
            return _contexto.CuentaBancaria_MPP.Any(c =>
                    c.NUMCUENTA == numeroCuenta &&
                    c.CODBANCO == CodBanco &&
                    (codCuentabancaria == null || c.CODCUENTABANCARIA != codCuentabancaria)
                );
        }

        /// <summary>
        /// Crear cuenta bancaria
        /// </summary>
        /// <date>2025/11/05</date>
        /// <param name="cuentaBancaria">Modelo de datos</param>
        public void CrearCuentaBancaria(CuentaBancaria_MPP cuentaBancaria)
        {
            // One transaction covers retiring the old account and inserting the new one, so they
            // succeed or fail together.
            using (var transaction = _contexto.Database.BeginTransaction())
            {
                try
                {
                    // Obtener cuenta activa
                    var cuentaActiva = _contexto.CuentaBancaria_MPP.FirstOrDefault(c =>
                            c.CODESTADOCUENTABANCARIA == 1 && // Activa
                            c.NUMVINCULACION == cuentaBancaria.NUMVINCULACION
                        );


                    // Inactivar -> La cuenta activa
                    if (cuentaActiva != null)
                    {
                        // Retire the previous active account first, so only the new one is active
                        // afterwards. Its end date is the new account's start date, so the two
                        // periods meet with no gap.
                        cuentaActiva.CODESTADOCUENTABANCARIA = 2; // Inactivo
                        cuentaActiva.FECHAFIN = cuentaBancaria.FECHAINI;
                        // This save runs inside the transaction. A failure later in the method
                        // rolls the inactivation back as well.
                        _contexto.SaveChanges();
                    }

                    //Obtener consecutivo
                    decimal codCuentaBancario = this.ObtenerConsecutivo<CuentaBancaria_MPP>(_contexto, c => c.CODCUENTABANCARIA, true);
                    // Any key the caller set is overwritten. The code always comes from the
                    // consecutive lookup, which runs after the inactivation has been saved.
                    cuentaBancaria.CODCUENTABANCARIA = codCuentaBancario;

                    // Agregar registro -> Cuenta
                    _contexto.CuentaBancaria_MPP.Add(cuentaBancaria);
                    _contexto.SaveChanges();
                    // Commit only after both the inactivation and the insert have been saved. Any
                    // exception before this leaves neither change in place.
                    transaction.Commit();
                }
                catch
                {
                    // Undo every save made in this transaction, then rethrow so the caller still
                    // sees the original error.
                    transaction.Rollback();
                    throw;
                }
            }
        }



        /// <summary>
        /// Actualizar cuenta bancaria
        /// </summary>
        /// <date>2025/11/12</date>
        /// <param name="cuentaBancaria">Model de datos</param>
        public void ActualizarCuentaBancaria(CuentaBancaria_MPP cuentaBancaria)
        {
            // The inactivation of the other account and the update share this transaction.
            using (var transaction = _contexto.Database.BeginTransaction())
            {
                try
                {
                    // Another active account is retired only when the edited account will be
                    // active. Excluding its own code stops the account being updated from retiring
                    // itself.
                    if (cuentaBancaria.CODESTADOCUENTABANCARIA == 1)
                    {
                        // Obtener cuenta activa
                        var cuentaActiva = _contexto.CuentaBancaria_MPP.FirstOrDefault(c =>
                                c.CODESTADOCUENTABANCARIA == 1 && // Activa
                                c.CODCUENTABANCARIA != cuentaBancaria.CODCUENTABANCARIA &&
                                c.NUMVINCULACION == cuentaBancaria.NUMVINCULACION
                            );


                        // Inactivar -> La cuenta activa
                        if (cuentaActiva != null)
                        {
                            cuentaActiva.CODESTADOCUENTABANCARIA = 2; // Inactivo
                            cuentaActiva.FECHAFIN = cuentaBancaria.FECHAINI;
                            _contexto.SaveChanges();
                        }
                    }

                    // Obtener la cuenta actual
                    var cuenta = _contexto.CuentaBancaria_MPP.FirstOrDefault(c =>
                            c.CODCUENTABANCARIA == cuentaBancaria.CODCUENTABANCARIA
                        );


                    // Actualizar -> Cuenta
                    if (cuenta != null)
                    {
                        cuenta.NUMVINCULACION = cuentaBancaria.NUMVINCULACION;
                        cuenta.CODTIPODOCUMENTO = cuentaBancaria.CODTIPODOCUMENTO;
                        cuenta.NUMERODOCUMENTO = cuentaBancaria.NUMERODOCUMENTO;
                        cuenta.TIPOPERSONA = cuentaBancaria.TIPOPERSONA;
                        cuenta.NUMCUENTA = cuentaBancaria.NUMCUENTA;
                        cuenta.CODCIUDAD = cuentaBancaria.CODCIUDAD;
                        cuenta.CODBANCO = cuentaBancaria.CODBANCO;
                        cuenta.CODBANCOSUCURSAL = cuentaBancaria.CODBANCOSUCURSAL;
                        cuenta.CODCUENTATIPO = cuentaBancaria.CODCUENTATIPO;
                        cuenta.FECHAINI = cuentaBancaria.FECHAINI;
                        cuenta.FECHAFIN = cuentaBancaria.FECHAFIN;
                        cuenta.OBSERVACIONES = cuentaBancaria.OBSERVACIONES;
                        cuenta.CODESTADOCUENTABANCARIA = cuentaBancaria.CODESTADOCUENTABANCARIA;
                        // Audit fields are set here from the clock and the session user, never
                        // from the incoming model.
                        cuenta.FECHAMODIFICACION = DateTime.Now;
                        cuenta.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                        _contexto.SaveChanges();
                    }
                    transaction.Commit();
                }
                catch
                {
                    // Undo the inactivation and any update saved so far, then rethrow.
                    transaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Obtener los datos de la vinculacion de un pensionado
        /// </summary>
        /// <date>2025/11/05</date>
        /// <param name="numVinculacion">Número de vinculación del pensionado</param>
        /// <returns>Modelo -> Datos del pensionado (CodTipoDoc, NumDoc, CodTipoPensionado)</returns>
        public PensionadoDatos_M ObtenerDatosPensionado(decimal numVinculacion)
        {
            // Document data comes from the linked employee. A pensioner with no matching employee
            // is not returned.
            var query = _contexto
                .Pensionado_MPP.Join(
                    _contexto.Empleado_MPP,
                    p => p.CODEMPLEADO,
                    em => em.CODEMPLEADO,
                    (p, em) => new { p, em }
                )
                .Where(x => x.p.NUMVINCULACION == numVinculacion)
                .Select(x => new PensionadoDatos_M
                {
                    CodTipoDocumento = x.em.CODTIPODOCUMENTO,
                    NumeroDocumento = x.em.NUMDOCUMENTO,
                    CodTipoPensionado = x.p.CODPENSIONADOTIPO
                });
                
            // Returns null when the link number has no pensioner joined to an employee.
            return query.FirstOrDefault();
        }


        /// <summary>
        /// Método para obtener cuenta bancaria
        /// </summary>
        /// <date>2025/11/05</date>
        /// <param name="codCuentaBancaria">Código cuenta bancaria</param>
        /// <returns>Modelo -> Cuenta bancaria</returns>
        public CuentaBancaria_MPP ObtenerCuentaBancaria(decimal codCuentaBancaria)
        {
            return _contexto.CuentaBancaria_MPP.FirstOrDefault(x => x.CODCUENTABANCARIA == codCuentaBancaria);
        }

        /// <summary>
        /// Método para obtener codigo de empleado -> Empleado
        /// </summary>
        /// <date>2025/11/05</date>
        /// <param name="numVinculacion">Número de vinculación del pensionado</param>
        /// <returns>Código de empleado</returns>
        public decimal ObtenerEmpleado(decimal numVinculacion)
        {
            // With no pensioner for the link number, this returns 0, the default for decimal, not
            // null.
            return _contexto.Pensionado_MPP
                .Where(x => x.NUMVINCULACION == numVinculacion)
                .Select(x => x.CODEMPLEADO)
                .FirstOrDefault();
        }

            /// <summary>
            /// Método para eliminar una cuenta bancaria
            /// </summary>
            /// <date>2025/11/05</date>
            /// <param name="codCuentaBancaria">Código cuenta bancaria</param>
        public void EliminarCuentaBancaria(decimal codCuentaBancaria)
        {
            // An unknown code does nothing and raises no error.
            var cuentaBancaria = _contexto.CuentaBancaria_MPP.FirstOrDefault(x => x.CODCUENTABANCARIA == codCuentaBancaria);
            if (cuentaBancaria != null)
            {
                _contexto.CuentaBancaria_MPP.Remove(cuentaBancaria);
                _contexto.SaveChanges();
            }
        }


        /// <summary>
        /// Método para validar la longitud del numero de cuenta por el banco
        /// </summary>
        /// <date>2025/11/05</date>
        /// <param name="codBanco">Código del banco</param>
        /// <param name="numeroCuenta">Número de la cuenta</param>
        /// <returns>true -> Si en la consulta en el campo CANTIDADDIGITOSVALIDA existe una longitud de la cuenta -> false - No existe la longitud</returns>
        public bool ValidarLongitudPorBanco(decimal codBanco, string numeroCuenta)
        {
            var banco = _contexto.Banco_MH.FirstOrDefault(b => b.CODBANCO == codBanco);
            // An unknown bank fails the length check instead of throwing.
            if (banco == null)
                return false;
            // With no lengths configured for the bank, any length is accepted.
            if (!string.IsNullOrEmpty(banco.CANTIDADDIGITOSVALIDA))
            {
                // The field holds the allowed lengths separated by commas. For example, "10,11"
                // accepts numbers of 10 or 11 characters. An empty or non-numeric entry makes
                // int.Parse throw FormatException.
                var lstLongitude = banco.CANTIDADDIGITOSVALIDA.Split(',').Select(int.Parse).ToList();
                if (!lstLongitude.Contains(numeroCuenta.Length))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Método valida si el código del banco existe
        /// </summary>
        /// <date>2025/11/05</date>
        /// <param name="codBanco">Código del banco</param>
        /// <exception cref="ApplicationException">No encontro un registro</exception> 
        public void ExisteBanco(decimal codBanco)
        {
            // Throws instead of returning false, so callers use it as a guard before saving.
            if (!_contexto.Banco_MH.Any(x => x.CODBANCO == codBanco))
                throw new ApplicationException("No se encontro el banco con código " + codBanco);
        }


        /// <summary>
        /// Método valida si el código de la ciudad existe
        /// </summary>
        /// <date>2025/11/05</date>
        /// <param name="codCiudad">Código de la ciudad</param>
        /// <exception cref="ApplicationException">No encontro un registro</exception> 
        public void ExisteCiudad(decimal codCiudad)
        {
            if (!_contexto.Ciudad_MH.Any(x => x.CODCIUDAD == codCiudad))
                throw new ApplicationException("No se encontro la ciudad con código " + codCiudad);
        }

        /// <summary>
        /// Método valida si el código de la sucursal existe en el banco
        /// </summary>
        /// <date>2025/11/05</date>
        /// <param name="codBancoSucursal">Código Sucursal del banco</param>
        /// <param name="codBanco">Código del banco</param>
        /// <exception cref="ApplicationException">No encontro un registro</exception> 
        public void ExisteBancoSucursal(decimal codBancoSucursal, decimal codBanco)
        {
            // The branch must exist under this bank. A branch code that belongs to another bank
            // fails too.
            if (!_contexto.BancoSucursal_MH.Any(x => x.CODBANCOSUCURSAL == codBancoSucursal && x.CODBANCO == codBanco))
                throw new ApplicationException($"El código de la sucursal no existe o no se encuentra vinculado al CodBanco: {codBanco}.");
        }

        /// <summary>
        /// Datos de la prestación de la vinculación de un pensionado para la pantalla de cuentas bancarias: documento, tipo
        /// de prestación y de pensionado, acto de nombramiento, entidad (centro de costo del último detalle de la vinculación)
        /// y causante (el titular de la pensión). Null si la vinculación no es de un pensionado.
        /// </summary>
        public DatosPrestacionBancaria_M CargarDatosPrestacion(decimal numVinculacion)
        {
            var datos = (from p in _contexto.Pensionado_MPP
                         join e in _contexto.Empleado_MPP on p.CODEMPLEADO equals e.CODEMPLEADO
                         join td in _contexto.TipoDocumento_MPP on e.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO
                         join pt in _contexto.PensionadoTipo_MH on p.CODPENSIONADOTIPO equals pt.CODPENSIONADOTIPO
                         join pe in _contexto.Pension_MPP on p.CODPENSION equals (decimal?)pe.CODPENSION into pensiones
                         from pe in pensiones.DefaultIfEmpty()
                         join tp in _contexto.TipoPrestacion_MPP on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tipos
                         from tp in tipos.DefaultIfEmpty()
                         where p.NUMVINCULACION == numVinculacion
                         select new { p.CODPENSION, td.TIPODOCUMENTO, e.NUMDOCUMENTO, pt.PENSIONADOTIPO, tp.TIPOPRESTACION, p.NUMACTOADMINISTRATIVO, p.FECHAACTOADMINISTRATIVO }).FirstOrDefault();
            if (datos == null)
                return null;

            var causante = (from p in _contexto.Pensionado_MPP
                            join e in _contexto.Empleado_MPP on p.CODEMPLEADO equals e.CODEMPLEADO
                            join td in _contexto.TipoDocumento_MPP on e.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO
                            where p.CODPENSION == datos.CODPENSION && p.CODPENSIONADOTIPO == (decimal)EnumTipoPensionado.Pensionado
                            select new { td.TIPODOCUMENTO, e.NUMDOCUMENTO, e.NOMBRE1, e.NOMBRE2, e.APELLIDO1, e.APELLIDO2 }).FirstOrDefault();

            var codCentroCosto = _contexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == numVinculacion && x.FECHAINI != null)
                .OrderByDescending(x => x.FECHAINI).Select(x => x.CODCENTROCOSTO).FirstOrDefault();

            return new DatosPrestacionBancaria_M
            {
                TipoDocumento = causante?.TIPODOCUMENTO ?? datos.TIPODOCUMENTO,
                NumDocumento = causante?.NUMDOCUMENTO ?? datos.NUMDOCUMENTO,
                NombreCausante = causante == null ? null : string.Join(" ", new[] { causante.NOMBRE1, causante.NOMBRE2, causante.APELLIDO1, causante.APELLIDO2 }.Where(x => !string.IsNullOrWhiteSpace(x))),
                TipoPrestacion = datos.TIPOPRESTACION,
                Entidad = _contexto.CentroCosto_MPP.Where(x => x.CODCENTROCOSTO == codCentroCosto).Select(x => x.CENTROCOSTO).FirstOrDefault(),
                NombramientoNumero = datos.NUMACTOADMINISTRATIVO,
                NombramientoFecha = datos.FECHAACTOADMINISTRATIVO,
                TipoPensionado = datos.PENSIONADOTIPO
            };
        }

        /// <summary>
        /// Cuentas bancarias que cumplen el filtro (empleado, documento de la cuenta, estado, banco, tipo de cuenta, ciudad),
        /// con los datos de la prestación de cada vinculación.
        /// </summary>
        public List<CuentaBancariaItem_M> ObtenerCuentasBancarias(CuentaBancariaFiltro_M filtro)
        {
            string codCuentaTipo = filtro.CodTipoCuentaBancaria?.ToString();
            var lista = (from c in _contexto.CuentaBancaria_MPP
                         join v in _contexto.Vinculacion_MPP on c.NUMVINCULACION equals v.NUMVINCULACION
                         join ve in _contexto.VinculacionEstado_MPP on v.CODVINCULACIONESTADO equals ve.CODVINCULACIONESTADO
                         join b in _contexto.Banco_MH on c.CODBANCO equals b.CODBANCO
                         join ec in _contexto.EstadoCuentaBancaria_MPP on c.CODESTADOCUENTABANCARIA equals ec.CODESTADOCUENTABANCARIA
                         join ct in _contexto.CuentaTipo_MH on c.CODCUENTATIPO equals ct.CODCUENTATIPO into tiposCuenta
                         from ct in tiposCuenta.DefaultIfEmpty()
                         join ci in _contexto.Ciudad_MH on c.CODCIUDAD equals (decimal?)ci.CODCIUDAD into ciudades
                         from ci in ciudades.DefaultIfEmpty()
                         where (!filtro.CodEmpleadoFiltro.HasValue || v.CODEMPLEADO == filtro.CodEmpleadoFiltro.Value)
                               && (string.IsNullOrEmpty(filtro.NumeroDocumento) || c.NUMERODOCUMENTO == filtro.NumeroDocumento)
                               && (!filtro.CodEstadoCuentaBancaria.HasValue || c.CODESTADOCUENTABANCARIA == filtro.CodEstadoCuentaBancaria.Value)
                               && (!filtro.CodBanco.HasValue || c.CODBANCO == filtro.CodBanco.Value)
                               && (codCuentaTipo == null || c.CODCUENTATIPO == codCuentaTipo)
                               && (!filtro.CodCiudad.HasValue || c.CODCIUDAD == filtro.CodCiudad.Value)
                         select new CuentaBancariaItem_M
                         {
                             CodCuentaBancaria = c.CODCUENTABANCARIA,
                             NumVinculacion = c.NUMVINCULACION,
                             VinculacionEstado = ve.VINCULACIONESTADO,
                             TipoPersona = c.TIPOPERSONA,
                             NumCuenta = c.NUMCUENTA,
                             Ciudad = ci.CIUDAD,
                             Banco = b.BANCO,
                             CuentaTipo = ct.CUENTATIPO,
                             Estado = ec.ESTADOCUENTABANCARIA,
                             FechaIni = c.FECHAINI,
                             FechaFin = c.FECHAFIN,
                             UsuarioCreacion = c.USUARIOCREACION,
                             FechaCreacion = c.FECHACREACION,
                             UsuarioModificacion = c.USUARIOMODIFICACION,
                             FechaModificacion = c.FECHAMODIFICACION
                         }).ToList();
            foreach (var item in lista)
                item.DatosPrestacion = CargarDatosPrestacion(item.NumVinculacion);
            return lista;
        }

        /// <summary>
        /// Vinculaciones a las que se registra la cuenta de un documento: las del pensionado con ese documento (tipo de
        /// persona P si es titular, B si es beneficiario) y las de los pensionados que representa (R, representante activo).
        /// </summary>
        public List<VinculacionDatos_M> ObtenerVinculacionesPorDocumento(decimal codTipoDocumento, string numDocumento)
        {
            var pensionados = (from p in _contexto.Pensionado_MPP
                               join e in _contexto.Empleado_MPP on p.CODEMPLEADO equals e.CODEMPLEADO
                               where e.CODTIPODOCUMENTO == codTipoDocumento && e.NUMDOCUMENTO == numDocumento
                               select new { p.NUMVINCULACION, p.CODPENSIONADOTIPO }).ToList()
                               .Select(x => new VinculacionDatos_M
                               {
                                   NumVinculacion = x.NUMVINCULACION,
                                   TipoPersona = x.CODPENSIONADOTIPO == (decimal)EnumTipoPensionado.Pensionado ? "P" : "B"
                               });
            var representados = _contexto.PensionadoRepresentante_MPP
                .Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numDocumento && x.CODESTADO == 1)
                .Select(x => x.NUMVINCULACION).ToList()
                .Select(x => new VinculacionDatos_M { NumVinculacion = x, TipoPersona = "R" });
            return pensionados.Concat(representados).ToList();
        }

        /// <summary>
        /// Método para seleccionar cuenta tipo
        /// </summary>
        /// <date>2025/11/05</date>
        /// <returns>Modelo -> Cuenta tipo</returns>
        public List<CuentaTipo_MPE> SeleccionarCuentaTipo()
        {
            return _contexto.CuentaTipo_MH.ToList();
        }


        /// <summary>
        /// Método para validar si la vinculacion existe en una nomina vigente
        /// </summary>
        /// <date>2026/01/09</date>
        /// <param name="numVinculacion">Número de vinculación</param>
        /// <returns>True -> Existe en nomina -> False No existe en la nomina</returns>
        public bool EsVinculacionVigenteEnNomina(decimal numVinculacion)
        {
            // The link must be in state 1 and have at least one detail row with labour situation 1
            // and record type 2. Any one such row is enough.
            var vinculacionVigenteEnNomina = _contexto.Vinculacion_MPP
                .Join(
                    _contexto.VinculacionDet_MPP,
                    v => v.NUMVINCULACION,
                    vd => vd.NUMVINCULACION,
                    (v, vd) => new { v, vd }
                )
                .Where(x =>
                    x.v.NUMVINCULACION == numVinculacion && // Por número vinculación
                    x.v.CODVINCULACIONESTADO == 1 && // Vinculacion activa
                    x.vd.CODSITUACIONLABORAL == 1 && // Vinculacion activa
                    x.vd.TIPOREG == 2 // Histórico
                )
                .Select(x => x.v)
                .FirstOrDefault();

            // True as soon as one joined row matches.
            return vinculacionVigenteEnNomina != null;
        }
        
    }
}
