/*
 * Builds the dropdown option lists for the work-order form. Most lists come from PE entities
 * loaded with CargarListaPE and turned into items by CargarSelectList, using named value and text
 * columns. The rest come from LsSel data sources of ClasesGeneralesPrc, converted by
 * DataSourceASelectList. The bank and account-type lists are filtered by a code list read from
 * configuration and chosen by payment type. Two GET actions return those two lists as JSON so the
 * page can reload them when the payment type changes.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using ClasesGeneralesPrc = EvbeLio.PE.Proceso.ClasesGeneralesPrc;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Web.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using EVROLIN.HG.BD;
using System.Data;


using EvbeLio.PE.Web.Controllers;
using System.Linq.Expressions;

namespace EvbeLio.FM.Web.Controllers
{
    #region Controles O.T.

    public partial class PrestacionOTController : PEBaseController
    {
        #region PrestacionOTMotivo_VPE
        /// <summary>
        /// Returns only the reasons whose parent type, type and procedure codes all match the three
        /// arguments.
        /// </summary>
        IEnumerable<SelectListItem> ListaMotivoSolicitud(decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            var lista = CargarListaPE<PrestacionOTMotivo_VPE>(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre && x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);
            var dropDown = CargarSelectList<PrestacionOTMotivo_VPE>(lista, "CODMOTIVO", "MOTIVO", true);

            return dropDown;
        }
        #endregion

        #region PrestacionPrevias_VPE
        /// <summary>
        /// Lists earlier filings of one employee for one type, using CODPRESTACIONECONOMICA as the
        /// value and RADICADOXAA as the text.
        /// </summary>
        IEnumerable<SelectListItem> ListaRadicacionPrevia(decimal codEmpleado, decimal codTipoPrestacion)
        {
            var lista = CargarListaPE<PrestacionPrevias_VPE>(x => x.CODEMPLEADO == codEmpleado && x.CODTIPOPRESTACION == codTipoPrestacion);
            var dropDown = CargarSelectList<PrestacionPrevias_VPE>(lista, "CODPRESTACIONECONOMICA", "RADICADOXAA", true);

            return dropDown;
        }
        #endregion

        #region PresOTTipoCes_TPE
        IEnumerable<SelectListItem> ListaTipoCesantia()
        {

            var lista = CargarListaPE<PresOTTipoCes_TPE>();
            var dropDown = CargarSelectList<PresOTTipoCes_TPE>(lista, "CODTIPOCES", "TIPOCES", true);

            return dropDown;
        }
        #endregion

        #region Causal Muerte
        IEnumerable<SelectListItem> ListaCausalFallecimiento()
        {
            // The using block disposes the process object on return, so the LsSel data source is
            // converted to items before the block ends.
            using (ClasesGeneralesPrc p = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = p.CargarListaCausaFallecimiento();
                var dropDown = DataSourceASelectList(lsSel.DataSource);
                return dropDown;
            }
        }
        #endregion

        #region Banco
        [HttpGet]
        public ActionResult FiltrarListaBanco(decimal codTipoPago = 0)
        {
            ViewBag.ListaBanco = ListaBanco(codTipoPago);
            // JsonRequestBehavior.AllowGet is needed because MVC refuses to return JSON to a GET
            // request without it.
            return Json(ViewBag.ListaBanco, JsonRequestBehavior.AllowGet);
        }
        IEnumerable<SelectListItem> ListaBanco(decimal codTipoPago = 0)
        {
            // Rows with bank code 0 are left out before the configuration filter runs.
            var lista = CargarListaPE<Banco_MPE>(x => x.CODBANCO != 0);

            var datoConfig = "";
            // Any value other than Converger or Vencimiento falls to the default key, including
            // codes that match no enum member.
            switch ((EnumTipoPago)codTipoPago)
            {
                case EnumTipoPago.Converger:
                    datoConfig = "PREOT_LB_CONS";
                    break;
                case EnumTipoPago.Vencimiento:
                    datoConfig = "PREOT_LB_VENT";
                    break;
                default:
                    datoConfig = "PREOT_LB_OMIT";
                    break;
            }

            var valorConfig = Motor.LeerConfiguracion2EF(datoConfig, "0");
            List<decimal> condicion = UtilHG.TextoXListaDecimal(valorConfig);
            // For Converger and Vencimiento the configured codes are the only banks kept, and for
            // any other type they are removed. For example, if the parsed list is {1, 7},
            // Converger keeps only banks 1 and 7, while any other type keeps every bank except 1
            // and 7.
            lista = (EnumTipoPago)codTipoPago == EnumTipoPago.Converger || (EnumTipoPago)codTipoPago == EnumTipoPago.Vencimiento ?
                    lista.Where(x => condicion.Contains(x.CODBANCO)) : lista.Where(x => !condicion.Contains(x.CODBANCO));


            var dropDown = CargarSelectList<Banco_MPE>(lista, "CODBANCO", "BANCO", true);

            return dropDown;
        }
        #endregion

        #region Tipo cuenta
        [HttpGet]
        public ActionResult FiltrarListaTipoCuenta(decimal codTipoPago = 0)
        {
            // The list is built the same way as in the view, so the JSON matches the first render.
            ViewBag.ListaTipoCuenta = ListaTipoCuenta(codTipoPago);
            return Json(ViewBag.ListaTipoCuenta, JsonRequestBehavior.AllowGet);
        }
        IEnumerable<SelectListItem> ListaTipoCuenta(decimal codTipoPago = 0)
        {
            using (ClasesGeneralesPrc p = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = p.CargarListaTipoCuenta();
                var dropDown = DataSourceASelectList(lsSel.DataSource);

                var datoConfig = "";
                switch ((EnumTipoPago)codTipoPago)
                {
                    case EnumTipoPago.Converger:
                        datoConfig = "PREOT_LTC_CONS";
                        break;
                    case EnumTipoPago.Vencimiento:
                        datoConfig = "PREOT_LTC_VENT";
                        break;
                    default:
                        datoConfig = "PREOT_LTC_OMIT";
                        break;
                }

                var valorConfig = Motor.LeerConfiguracion2EF(datoConfig, "0");
                // SelectListItem.Value is a string, so the codes are compared as text and must
                // match the item values exactly.
                List<string> condicion = UtilHG.TextoXListaDecimal(valorConfig).Select(x => x.ToString()).ToList();
                // Items with an empty Value, such as a blank first option, pass in both branches.
                // The other items follow the same keep-or-exclude rule as the bank list.
                dropDown = (EnumTipoPago)codTipoPago == EnumTipoPago.Converger || (EnumTipoPago)codTipoPago == EnumTipoPago.Vencimiento ?
                           dropDown.Where(x => string.IsNullOrEmpty(x.Value) || condicion.Contains(x.Value)).ToList()
                         : dropDown.Where(x => string.IsNullOrEmpty(x.Value) || !condicion.Contains(x.Value)).ToList();

                return dropDown;
            }
        }
        #endregion

        #region Tipo persona
        IEnumerable<SelectListItem> ListaTipoPersona()
        {
            using (ClasesGeneralesPrc p = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = p.CargarListaTipoPersona();
                var dropDown = DataSourceASelectList(lsSel.DataSource);
                return dropDown;
            }
        }
        #endregion

        #region Tipo documento
        IEnumerable<SelectListItem> ListaTipoDocumento(string configText = "")
        {
            // The caller passes the configuration key, so each form can hide its own set of
            // document types.
            var valorConfig = Motor.LeerConfiguracion2EF(configText, "0");
            List<string> condicion = UtilHG.TextoXListaDecimal(valorConfig).Select(x => x.ToString()).ToList();

            using (ClasesGeneralesPrc p = new ClasesGeneralesPrc(Motor))
            {
                LsSel lsSel = p.CargarListaTipoDocumento();
                var dropDown = DataSourceASelectList(lsSel.DataSource);
                // The listed codes are always excluded here. No payment-type switch applies,
                // unlike the bank and account-type lists.
                var dropDownMuestra = dropDown.Where(x => !condicion.Contains(x.Value)).ToList();

                return dropDownMuestra;
            }
        }
        #endregion

        #region Parentesco
        IEnumerable<SelectListItem> ListaParentesco(string configText = "")
        {
            var valorConfig = Motor.LeerConfiguracion2EF(configText, "0");
            List<decimal> condicion = UtilHG.TextoXListaDecimal(valorConfig);

            // The exclusion is applied in the CargarListaPE predicate itself, so the listed
            // kinship codes never reach the dropdown.
            var lista = CargarListaPE<ParentescoRepresentante_MPE>(x => !condicion.Contains(x.CODPARENTESCO));
            var dropDown = CargarSelectList<ParentescoRepresentante_MPE>(lista, "CODPARENTESCO", "PARENTESCO", true);

            return dropDown;
        }
        #endregion

        #region Tipo Fallo
        IEnumerable<SelectListItem> ListaTipoFallo()
        {
            // OrderBy runs before CargarSelectList, so the options appear in ascending code order
            // and rows with code 0 are left out.
            var lista = CargarListaPE<TipoOTFallo_MPE>(x => x.CODTIPOFALLO != 0).OrderBy(x => x.CODTIPOFALLO);
            var dropDown = CargarSelectList<TipoOTFallo_MPE>(lista, "CODTIPOFALLO", "TIPOFALLO", true);

            return dropDown;
        }
        #endregion

        #region Instancia
        IEnumerable<SelectListItem> ListaInstancia()
        {
            // Same pattern as the outcome-type list: code 0 is removed and the rest are sorted by
            // code.
            var lista = CargarListaPE<TipoInstanciaOT_MPE>(x => x.CODTIPOINSTANCIA != 0).OrderBy(x => x.CODTIPOINSTANCIA);
            var dropDown = CargarSelectList<TipoInstanciaOT_MPE>(lista, "CODTIPOINSTANCIA", "TIPOINSTANCIA", true);

            return dropDown;
        }
        #endregion
    }

    #endregion
}
