/*
 * Keeps the single representative record attached to a pension link, identified by NUMVINCULACION:
 * listing, loading for edit, saving and changing its state. Insertar inserts when no record exists
 * for the link and otherwise delegates to Actualizar, so a save never creates a duplicate. Both of
 * these paths first run ValidarAccion, which checks the bank account and branch. Actualizar passes
 * the stored row to the data layer as a history snapshot together with the new values.
 * CambiarEstadoRepresentante writes directly without these checks.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD;
using System;
using PensionadoRepresentante_MPP = FendaNo.Modelo.Pensionado.PensionadoRepresentante_MPP;

namespace EvbeLio.PP.Proceso
{
    public class PensionadoRepresentantePrc : BasePrc
    {
        #region Variables Globales

        PensionadoRepresentanteBD _pensionadoRepresentanteBD;

        #endregion

        #region Constructor

        public PensionadoRepresentantePrc(Motor motor) : base(motor)
        {
            _pensionadoRepresentanteBD = new PensionadoRepresentanteBD(this.Motor);
        }

        #endregion

        #region Metodos Override

        /// <summary>
        /// The owned data object is disposed only on the explicit path, but the reference is
        /// cleared in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _pensionadoRepresentanteBD.Dispose();
            }

            _pensionadoRepresentanteBD = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Métodos de servicio
        public void CargarFiltro(PensionadoRepresentanteFiltro_M modelo)
        {
            modelo.FiltroLista = _pensionadoRepresentanteBD.CargarFiltro(modelo);
        }

        /// <summary>
        /// The lookup by NUMVINCULACION decides between inserting and updating, so callers can use
        /// this for both new and existing representatives.
        /// </summary>
        public void Insertar(PensionadoRepresentante_M modeloVista)
        {
            PensionadoRepresentante_MPP resultado = _pensionadoRepresentanteBD.Seleccionar(modeloVista.PensionadoRepresentante.NUMVINCULACION);
            if (resultado == null)
            {
                this.ValidarAccion(modeloVista);

                PensionadoRepresentante_MPP modelo = new PensionadoRepresentante_MPP()
                {
                    NUMVINCULACION = modeloVista.PensionadoRepresentante.NUMVINCULACION,
                    CODTIPODOCUMENTO = modeloVista.PensionadoRepresentante.CODTIPODOCUMENTO,
                    NUMERODOCUMENTO = modeloVista.PensionadoRepresentante.NUMERODOCUMENTO,
                    NOMBRE1 = modeloVista.PensionadoRepresentante.NOMBRE1,
                    NOMBRE2 = modeloVista.PensionadoRepresentante.NOMBRE2,
                    APELLIDO1 = modeloVista.PensionadoRepresentante.APELLIDO1,
                    APELLIDO2 = modeloVista.PensionadoRepresentante.APELLIDO2,
                    CODDEPARTAMENTOCUENTA = modeloVista.PensionadoRepresentante.CODDEPARTAMENTOCUENTA,
                    CODBANCO = modeloVista.PensionadoRepresentante.CODBANCO,
                    CODBANCOSUCURSAL = modeloVista.PensionadoRepresentante.CODBANCOSUCURSAL,
                    NUMCUENTA = modeloVista.PensionadoRepresentante.NUMCUENTA,
                    FECHACREACION = DateTime.Now,
                    FECHAMODIFICACION = DateTime.Now,
                    USUARIO = this.Motor.Certificado.Usuario,
                    FECHAFALLECIMIENTO = modeloVista.PensionadoRepresentante.FECHAFALLECIMIENTO,
                    CODTIPODOCUMENTOFALLECIMIENTO = modeloVista.PensionadoRepresentante.CODTIPODOCUMENTOFALLECIMIENTO,
                    NUMERODOCUMENTOFALLECIMIENTO = modeloVista.PensionadoRepresentante.NUMERODOCUMENTOFALLECIMIENTO,
                    CODCUENTATIPO = modeloVista.PensionadoRepresentante.CODCUENTATIPO,
                    CODESTADO = modeloVista.PensionadoRepresentante.CODESTADO,

                };
                _pensionadoRepresentanteBD.Insertar(modelo);
            }
            else
                this.Actualizar(modeloVista);
        }

        /// <summary>
        /// Each check runs only when its inputs are present. The account check needs a bank and a
        /// non-blank account number, and the branch check needs both a branch and a bank, so a
        /// branch without a bank is not checked.
        /// </summary>
        private void ValidarAccion(PensionadoRepresentante_M modeloVista)
        {
            #region Valida que la cuenta no se encuentre registra para ninguna persona

            if (modeloVista.PensionadoRepresentante.CODBANCO.HasValue && !string.IsNullOrWhiteSpace(modeloVista.PensionadoRepresentante.NUMCUENTA))
            {
                // Throws when the data layer reports the bank and account pair as already
                // registered, passing the link number along with them.
                bool resultado = _pensionadoRepresentanteBD.ExisteBancoCuenta_Representante(modeloVista.PensionadoRepresentante.NUMVINCULACION, modeloVista.PensionadoRepresentante.CODBANCO.Value, modeloVista.PensionadoRepresentante.NUMCUENTA);
                if (resultado)
                    throw new ApplicationException("Otra persona ya esta usando el número de cuenta " + modeloVista.PensionadoRepresentante.NUMCUENTA);
            }
            #endregion

            #region Valida que el código de la sucursal exista y coincida el vinculo con el banco seleccionado


            if (modeloVista.PensionadoRepresentante.CODBANCOSUCURSAL.HasValue && modeloVista.PensionadoRepresentante.CODBANCO.HasValue)
            {
                bool resultado = this._pensionadoRepresentanteBD.ExisteBancoSucursal(modeloVista.PensionadoRepresentante.CODBANCOSUCURSAL.Value, modeloVista.PensionadoRepresentante.CODBANCO.Value);
                if (!resultado)
                    throw new ApplicationException("El código de la sucursal no existe o no tiene un vinculo con el banco seleccionado.");
            }

            #endregion
        }

        public PensionadoRepresentante_M SeleccionarParaEditar(decimal numVinculacion)
        {
            PensionadoRepresentante_M resultado = _pensionadoRepresentanteBD.SeleccionarParaEditar(numVinculacion);
            return resultado;
        }

        /// <summary>
        /// Stamps the modification date and the user on the incoming model. It then reads the
        /// currently stored row, before the write, so that the history object holds the prior
        /// values. When no row exists, the history object is null.
        /// </summary>
        public void Actualizar(PensionadoRepresentante_M modeloVista)
        {
            #region Validaciones

            this.ValidarAccion(modeloVista);

            #endregion

            #region Actualizar

            modeloVista.PensionadoRepresentante.FECHAMODIFICACION = DateTime.Now;
            modeloVista.PensionadoRepresentante.USUARIO = this.Motor.Certificado.Usuario;

            PensionadoRepresentante_MPP resultado = _pensionadoRepresentanteBD.Seleccionar(modeloVista.PensionadoRepresentante.NUMVINCULACION);

            PensionadoRepresentante_H_MPP historico = null;
            if (resultado != null)
            {
                // The snapshot keeps the old data fields but carries the current time and user as
                // its own creation and modification values.
                historico = new PensionadoRepresentante_H_MPP()
                {
                    NUMVINCULACION = resultado.NUMVINCULACION,
                    CODTIPODOCUMENTO = resultado.CODTIPODOCUMENTO,
                    NUMERODOCUMENTO = resultado.NUMERODOCUMENTO,
                    NOMBRE1 = resultado.NOMBRE1,
                    NOMBRE2 = resultado.NOMBRE2,
                    APELLIDO1 = resultado.APELLIDO1,
                    APELLIDO2 = resultado.APELLIDO2,
                    CODDEPARTAMENTOCUENTA = resultado.CODDEPARTAMENTOCUENTA,
                    CODBANCO = resultado.CODBANCO,
                    CODBANCOSUCURSAL = resultado.CODBANCOSUCURSAL,
                    NUMCUENTA = resultado.NUMCUENTA,
                    FECHACREACION = DateTime.Now,
                    FECHAMODIFICACION = DateTime.Now,
                    USUARIO = this.Motor.Certificado.Usuario,
                    FECHAFALLECIMIENTO = resultado.FECHAFALLECIMIENTO,
                    CODTIPODOCUMENTOFALLECIMIENTO = resultado.CODTIPODOCUMENTOFALLECIMIENTO,
                    NUMERODOCUMENTOFALLECIMIENTO = resultado.NUMERODOCUMENTOFALLECIMIENTO,
                    CODCUENTATIPO = resultado.CODCUENTATIPO
                };
            }

            _pensionadoRepresentanteBD.Actualizar(modeloVista.PensionadoRepresentante, historico);

            #endregion
        }

        /// <summary>
        /// Passes all arguments straight to the data layer; unlike Insertar and Actualizar, it runs
        /// no account or branch validation.
        /// </summary>
        public void CambiarEstadoRepresentante(string numeroDocumento, decimal codEstado, decimal codTipoDocumentoAA, decimal numVinculacion, DateTime? fechaFallecimiento = null)
        {
            _pensionadoRepresentanteBD.CambiarEstadoRepresentante(numeroDocumento, codEstado, codTipoDocumentoAA, numVinculacion, fechaFallecimiento);
        }
        #endregion
    }
}
