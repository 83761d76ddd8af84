/*
 * Base controller that lazily looks up, for each controller instance, the employee code, document
 * type and number, entity code and affiliate code from Motor.Certificado and the database, keeping
 * them in private fields where zero means not yet loaded. The lookups chain: CodAfiliado reads
 * CodTipoDocumento and NumeroDocumento, and those read CodEmpleado, so the first CodAfiliado read
 * can run up to three queries. It also turns Codigo/Descripcion tables into select lists, returns
 * configured messages, and has two actions that list and add observations on a prestación.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Mvc;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Web.Controllers;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.Modelo;

using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using PrestacionObs_MPE = FendaNo.Modelo.PE.PrestacionObs_MPE;
namespace EvbeLio.EL.Areas.GALBEDEX.Controllers
{
    public class BonoTransladoBaseController : HGBaseController
    {
        decimal _codEmpleado;
        public decimal CodEmpleado
        {
            get
            {
                // Zero marks the value as not loaded, so a user value that converts to 0 is
                // converted again on every read.
                if (_codEmpleado == 0)
                    _codEmpleado = Convert.ToDecimal(Motor.Certificado.Usuario);
                return _codEmpleado;
            }
        }

        decimal _codTipoDocumento;
        string _numeroDocumento;
        public decimal CodTipoDocumento
        {
            get
            {
                if (_codTipoDocumento == 0)
                {
                    // One employee query fills both _codTipoDocumento and _numeroDocumento, so
                    // whichever property is read first loads the other.
                    using (EvbeLio.PP.Proceso.EmpleadoPrc objProceso = new EvbeLio.PP.Proceso.EmpleadoPrc(Motor))
                    {
                        Empleado_MPP objModelo = objProceso.SeleccionarModelo(CodEmpleado);
                        _codTipoDocumento = objModelo.CODTIPODOCUMENTO;
                        _numeroDocumento = objModelo.NUMDOCUMENTO;
                    }

                }
                return _codTipoDocumento;
            }
        }
        public string NumeroDocumento
        {
            get
            {
                // This property checks _codTipoDocumento, not _numeroDocumento, because both
                // fields are always filled together. If the stored type code is 0, every read
                // queries again.
                if (_codTipoDocumento == 0)
                {
                    using (EvbeLio.PP.Proceso.EmpleadoPrc objProceso = new EvbeLio.PP.Proceso.EmpleadoPrc(Motor))
                    {
                        Empleado_MPP objModelo = objProceso.SeleccionarModelo(CodEmpleado);
                        _codTipoDocumento = objModelo.CODTIPODOCUMENTO;
                        _numeroDocumento = objModelo.NUMDOCUMENTO;
                    }

                }
                return _numeroDocumento;
            }
        }

        decimal _codEntidad;
		public decimal CodEntidad
        {
            get
            {
                if (_codEntidad == 0)
                {
                    _codEntidad = Convert.ToDecimal( Motor.LeerEscalar(string.Format("SELECT CODENTIDAD FROM ENTIDAD_TH WHERE CODCONEXION = {0}", Motor.Sql.Cadena( Motor.Certificado.Entidad)), 0));
                    // Zero means no ENTIDAD_TH row matched the certificate's entity. Throwing here
                    // means the property never returns 0.
                    if (_codEntidad == 0)
                        throw new ApplicationException("No se ha parametrizado la entidad. Consulte con su proveedor");
                }
                return _codEntidad;
            }
        }

        DateTime _fechaEntradaVigenciaEntidad;
		public DateTime FechaEntradaVigenciaEntidad
        {
            get
            {
                // Unlike the other properties, this one never checks the field, so every read runs
                // the query again.
                _fechaEntradaVigenciaEntidad = Convert.ToDateTime(Motor.LeerEscalar(string.Format("SELECT ENTRADAVIGENCIAENTIDAD  FROM ENTIDAD_TH WHERE CODCONEXION = {0}", Motor.Sql.Cadena(Motor.Certificado.Entidad)), 0));
                return _fechaEntradaVigenciaEntidad;
            }
        }

        decimal _codAfiliado;
        public decimal CodAfiliado
        {
            get
            {
                if (_codAfiliado == 0)
                {
                    using (AfiliadoPrc objProceso = new AfiliadoPrc(Motor))
                    {
                        // The afiliado is found by the employee's document type and number.
                        // Reading those properties loads the employee first if needed.
                        Afiliado_MFM objModelo = objProceso.Seleccionar(CodTipoDocumento, NumeroDocumento);
                        if (objModelo == null)
                            throw new ApplicationException("El funcionario debe ser un afiliado existente. ");
                        _codAfiliado = objModelo.CODAFILIADO;
                    }

                }
                return _codAfiliado;
            }
        }

        /// <summary>
        /// With agregarNuevo true, an empty-value "&lt;Nuevo&gt;" item comes first. For example,
        /// two rows give three items. A null or empty table gives only that item, or an empty list.
        /// Each row must have "Codigo" and "Descripcion" columns.
        /// </summary>
        protected List<SelectListItem> DataSourceASelectList(DataTable dataSource, bool agregarNuevo = false)
        {
            List<SelectListItem> lista = new List<SelectListItem>();

            if (agregarNuevo)
                lista.Add(new SelectListItem() { Value = "", Text = "<Nuevo>" });

            if (dataSource != null && dataSource.Rows.Count > 0)
            {
                for (int i = 0; i < dataSource.Rows.Count; i++)
                {
                    SelectListItem item = new SelectListItem();
                    item.Value = dataSource.Rows[i]["Codigo"].ToString();
                    item.Text = dataSource.Rows[i]["Descripcion"].ToString();
                    lista.Add(item);
                }

            }

            return lista;
        }

        public ContentResult Mensaje(string codMensaje)
        {
            // Returns the MENSAJE text for the code as plain content. "Configurar mensaje" is the
            // second argument to LeerEscalar, in the same place where the queries above pass 0.
            return Content(Motor.LeerEscalar(string.Format("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = {0}", Motor.Sql.Cadena( codMensaje)), "Configurar mensaje").ToString());
        }

        //Parcial-Info Traslado Cajas
        public ActionResult CargarPrestacionObs(decimal codPrestacion)
        {
            // Starts empty so that, on error, the partial still renders with no rows and
            // ViewBag.MensajeError holds the message.
            List<PrestacionObs_MPE> modelo = new List<PrestacionObs_MPE>();
            try
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(base.Motor))
                {
                    modelo = prestacionPrc.SeleccionarObservacionLista(codPrestacion);
                }
            }
            catch (Exception ex)
            {
               
                ViewBag.MensajeError = string.Format("Error: {0}", ex.Message);
            }

            return PartialView("_PrestacionObsDet", modelo);
        }

        /// <summary>
        /// The client reads Estado: 1 when the observation was inserted, 0 with MensajeError when
        /// any exception was thrown. The third argument to InsertarObservacion is passed as null.
        /// </summary>
        [HttpPost]
        public JsonResult AgregarPrestacionObsByT(decimal codPrestacion, string observacion)
        {
            try
            {
                using (PrestacionPrc objProceso = new PrestacionPrc(base.Motor))
                {
                    objProceso.InsertarObservacion(codPrestacion, observacion, null);
                    return Json(new
                    {
                        Estado = 1
                    });
                }
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    Estado = 0,
                    MensajeError = ex.Message
                });
            }
        }
    }
}
