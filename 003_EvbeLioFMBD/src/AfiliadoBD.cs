using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;

namespace EvbeLio.FM.BD
{
    /// <summary>
    /// Clae que representa todos los métodos de  acceso a los datos relacionados con la entidad Afiliado_M en base de datos
    /// </summary>
    public class AfiliadoBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Variable de contexto de la entidad.
        /// </summary>
        FMContexto _FMContexto;

        /// <summary>
        /// Constructor de la clase AfiliadoBD
        /// </summary>
        /// <param name="MotorBD">Instancia <see cref="EVROLIN.HG.BD.Motor"/> que representa el motor que se comunica con la base de datos</param>
        public AfiliadoBD(Motor MotorBD) : base(MotorBD)
        {
            _FMContexto = new FMContexto(this.Motor);
        }

        /// <summary>
        /// Método que destruye el objeto AfiliadoBD
        /// </summary>
        /// <param name="disposing">Representa si el recolector de basura puede destruirlo o no</param>
        protected override void Dispose(bool disposing)
        {
            // The context is disposed only on an explicit Dispose call. During finalization it is
            // just dropped.
            if (disposing)
            {
                _FMContexto.Dispose();
            }

            //Establecer las variables en null
            _FMContexto = null;

            //Liberar los demás objetos
            base.Dispose(disposing);
        }

        /// <summary>
        /// Metodo para selccionar un afiliado 
        /// </summary>
        /// <param name="codAfiliado">Parámetro de entrada del codigo del afiliado</param>
        /// <returns>Afiliado correspondiente al código enviado o null de no existir</returns>
        public Afiliado_M SeleccionarAfiliado(decimal codAfiliado)
        {
            var dato = _FMContexto.Afiliado_M.FirstOrDefault(x => x.CODAFILIADO == codAfiliado);

            return dato;
        }

        /// <summary>
        /// Metodo para selccionar afiliados 
        /// </summary>
        /// <param name="filtro">String del nombre a buscar</param>
        /// <returns>Afiliado correspondiente al código enviado o null de no existir</returns>
        public List<Afiliado_M> SeleccionarAfiliados(string filtro)
        {
            filtro = filtro.ToUpperInvariant();
            // Contains becomes a LIKE search on DOCUMENTOYNOMBRE. Because the filter is
            // upper-cased first, matching relies on the stored text being upper case or on the
            // database collation. A null filter throws here.
            var filtrados = _FMContexto.Afiliado_M.Where(afiliado => afiliado.DOCUMENTOYNOMBRE.Contains(filtro));

            /* Para agilizar el proceso de la consulta y no cargar muchos datos en la célula, se cargarán solo 50 registros y debe de filtrar mejor*/
            var datos = filtrados.Take(50).ToList();

            return datos;
        }

        /// <summary>
        /// Metodo para selccionar un afiliado 
        /// </summary>
        /// <param name="codTipoDocumento">Parámetro de entrada del codigo de TipoDocuemnto</param>
        /// <param name="numeroDocumento">Parámetro de entreada del numero de documento</param>
        /// <returns>Afiliado correspondiente al código enviado o null de no existir</returns>
        public Afiliado_MFM Seleccionar(decimal codTipoDocumento, string numeroDocumento)
        {
            // ACTIVO is text, so descending order puts "1" ahead of "0". Among rows that share the
            // same document, an active row wins, and then the highest CODTIPOAFILIADO wins. For
            // example, active type 2 beats inactive type 4.
            var dato = _FMContexto.Afiliado_MFM.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento)
                        .OrderByDescending(x => x.ACTIVO).ThenByDescending(x => x.CODTIPOAFILIADO)
                        .FirstOrDefault();

            return dato;
        }

        /// <summary>
        /// Metodo para selccionar un afiliado 
        /// </summary>
        /// <param name="codTipoDocumento">Parámetro de entrada del codigo de TipoDocuemnto</param>
        /// <param name="numeroDocumento">Parámetro de entreada del numero de documento</param>
        /// <param name="codTipoAf">Parámetro de entrada del codigo de TipoAfiliado</param>
        /// <returns>Afiliado correspondiente al código enviado o null de no existir</returns>
        public Afiliado_MFM SeleccionarXTipoAfiliado(decimal codTipoDocumento, string numeroDocumento, decimal codTipoAf)
        {
            var dato = _FMContexto.Afiliado_MFM.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento && x.CODTIPOAFILIADO == codTipoAf)
                        .OrderByDescending(x => x.ACTIVO)
                        .FirstOrDefault();

            return dato;
        }

        /// <summary>
        /// Metodo para selccionar un afiliado 
        /// </summary>
        /// <param name="codTipoDocumento">Parámetro de entrada del codigo de TipoDocuemnto</param>
        /// <param name="numeroDocumento">Parámetro de entreada del numero de documento</param>
        /// <param name="codAfiliado">Parámetro de entrada del codigo del afiliado</param>
        /// <returns>Afiliado correspondiente al código enviado o null de no existir</returns>
        public Afiliado_MFM SeleccionarXAfiliado(decimal codTipoDocumento, string numeroDocumento, decimal codAfiliado)
        {
            // The row must belong under the contributor with code codAfiliado, not merely share
            // the document.
            var dato = _FMContexto.Afiliado_MFM.Where(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMERODOCUMENTO == numeroDocumento && x.CODAFILIADOREF == codAfiliado).FirstOrDefault();

            return dato;
        }

        /// <summary>
        /// Metodo para selccionar un afiliado 
        /// </summary>
        /// <param name="numeroDocumentoRef"></param>
        /// <param name="codParentesco"></param>
        /// <returns>Afiliado correspondiente al código enviado o null de no existir</returns>
        public List<Afiliado_MFM> SeleccionarXParentesco(string numeroDocumentoRef, decimal codParentesco)
        {
            var dato = _FMContexto.Afiliado_MFM
                 .Join(_FMContexto.Afiliado_MFM,
                 familiar => familiar.CODAFILIADOREF, cotizante => cotizante.CODAFILIADO, (familiar, cotizante) => new { familiar = familiar, cotizante = cotizante }
                 ).Where(x => x.cotizante.NUMERODOCUMENTO == numeroDocumentoRef && x.familiar.CODPARENTESCO == codParentesco && x.familiar.ACTIVO == "1" && x.familiar.CODTIPOAFILIADO == 2)
                 .Select(x => x.familiar).ToList();

            return dato.ToList();
        }

        /// <summary>
        /// Metodo que consulta un afiliado inactivo por Numero de Documento 
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="numeroDocumento">Parámetro de entreada del numero de documento</param>
        /// <param name="codParentesco"></param>
        /// <returns>Afiliado correspondiente al código enviado o null de no existir</returns>
        public Afiliado_MFM TraerAfiliadoInactivo(string codEmpleado, string numeroDocumento, decimal codParentesco)
        {
            var dato = _FMContexto.Afiliado_MFM
                .Join(_FMContexto.Afiliado_MFM,
                familiar => familiar.CODAFILIADOREF, cotizante => cotizante.CODAFILIADO, (familiar, cotizante) => new { familiar = familiar, cotizante = cotizante }
                ).Where(x => x.cotizante.NUMERODOCUMENTO == codEmpleado && x.familiar.CODPARENTESCO == codParentesco && x.familiar.NUMERODOCUMENTO == numeroDocumento && x.familiar.ACTIVO == "0")
                .Select(x => x.familiar);

            return dato.FirstOrDefault();
        }


        public Afiliado_MFM CargarAfiliado(decimal codEmpleado, decimal numAfiliado)
        {
            var dato = _FMContexto.Afiliado_MFM
                .Join(_FMContexto.Afiliado_MFM,
                familiar => familiar.CODAFILIADOREF, cotizante => cotizante.CODAFILIADO, (familiar, cotizante) => new { familiar = familiar, cotizante = cotizante }
                ).Where(x => x.cotizante.NUMERODOCUMENTO == codEmpleado.ToString() && x.familiar.NUMERODOCUMENTO == numAfiliado.ToString())
                .Select(x => x.familiar);

            return dato.FirstOrDefault();
        }

        /// <summary>
        /// Cargar Afiliado
        /// </summary>
        /// <param name="afiliadoNumeroDocumento"></param>
        /// <returns>Afiliado correspondiente al código enviado o null de no existir</returns>
        public Afiliado_MFM CargarAfiliado(string afiliadoNumeroDocumento)
        {
            var dato = _FMContexto.Afiliado_MFM.FirstOrDefault(x => x.NUMERODOCUMENTO == afiliadoNumeroDocumento);

            return dato;
        }


        /// <summary>
        /// Método para insertar un registro afiliado
        /// </summary>
        /// <param name="afiliado">Instancia de la entidad qie representa los datos del afiliado a insertar</param>
        public void Insertar(Afiliado_MFM afiliado)
        {
            _FMContexto.Afiliado_MFM.Add(afiliado);
            // SaveChanges commits every change tracked by the shared context, not only this new
            // row.
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Metodo que consulta ciudad y departamento
        /// </summary>
        /// <param name="codCiudad"></param>
        /// <returns>Ciudad y departamento</returns>
        public Modelo.Ciudad ObtenerCiudadyDepartamento(decimal codCiudad)
        {
            string QueryX = "SELECT CD.CODCIUDAD, CD.CIUDAD, DP.CODDEPARTAMENTO ,DP.DEPARTAMENTO from CIUDAD_TH CD,DEPARTAMENTO_TH DP where CD.CODDEPARTAMENTO=DP.CODDEPARTAMENTO" +
                     $" and CD.CODCIUDAD = {codCiudad} ";
            // SqlQuery maps result columns to Modelo.Ciudad properties by name, so renaming a
            // column alias or property breaks the mapping. A city whose CODDEPARTAMENTO has no
            // department row gives null.
            var query = _FMContexto.Database.SqlQuery<Modelo.Ciudad>(QueryX).ToList();
            return query.FirstOrDefault();
        }


        /// <summary>
        /// Metodo que consulta los beneficiarios por el código del Afiliado de referencia
        /// </summary>
        /// <param name="codAfiliadoRef"></param>
        /// <returns>Devuelve la lista de los beneficiarios de referencia</returns>
        public List<Afiliado_M> TraerBeneficiarios(decimal codAfiliadoRef)
        {
            var dato = _FMContexto.Afiliado_M.Where(X => X.CODAFILIADOREF == codAfiliadoRef).ToList();

            return dato;
        }

        /// <summary>
        /// Metodo que consulta afiliados por número de documento
        /// </summary>
        /// <param name="numeroDocumento"></param>
        /// <returns></returns>
        public Afiliado_MFM BeneficiariosXNumDoc(string numeroDocumento, decimal codTipoDoc)
        {
            var dato = _FMContexto.Afiliado_MFM
                .Join(_FMContexto.Afiliado_MFM,
                 familiar => familiar.CODAFILIADOREF, cotizante => cotizante.CODAFILIADO, (familiar, cotizante) => new { familiar = familiar, cotizante = cotizante }
                 ).Where(x => x.cotizante.NUMERODOCUMENTO == numeroDocumento && x.cotizante.CODTIPODOCUMENTO == codTipoDoc && x.familiar.ACTIVO == "1")
                 .Select(x => x.familiar).ToList();
            return dato.FirstOrDefault();
        }

        /// <summary>
        /// Metodo que consulta afiliados por parentesco
        /// </summary>
        /// <param name="empleado"></param>
        /// <param name="parentesco"></param>
        /// <returns></returns>
        public Afiliado_MFM BeneficiariosXParentesco(decimal empleado, decimal parentesco)
        {
            var dato = _FMContexto.Afiliado_MFM
                .Join(_FMContexto.Afiliado_MFM,
                 familiar => familiar.CODAFILIADOREF, cotizante => cotizante.CODAFILIADO, (familiar, cotizante) => new { familiar = familiar, cotizante = cotizante }
                 ).Where(x => x.cotizante.NUMERODOCUMENTO == empleado.ToString() && x.familiar.CODPARENTESCO == parentesco && x.familiar.ACTIVO == "1")
                 .Select(x => x.familiar).ToList();
            return dato.FirstOrDefault();
        }

        /// <summary>
        /// Metodo para consultar afiliados por numero de Documento del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public List<Afiliado_MFM> CargarAfiliados(decimal codEmpleado)
        {
            var dato = _FMContexto.Afiliado_MFM
                .Join(_FMContexto.Afiliado_MFM,
                 familiar => familiar.CODAFILIADOREF, cotizante => cotizante.CODAFILIADO, (familiar, cotizante) => new { familiar = familiar, cotizante = cotizante }
                 ).Where(x => x.cotizante.NUMERODOCUMENTO == codEmpleado.ToString())
                 .Select(x => x.familiar).ToList();
            return dato.ToList();
        }

        /// <summary>
        /// Metodo para consultar afiliados por numero de Documento del empleado
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public List<Afiliado_MFM> CargarAfiliadosActivos(decimal codEmpleado)
        {
            var dato = _FMContexto.Afiliado_MFM
                .Join(_FMContexto.Afiliado_MFM,
                 familiar => familiar.CODAFILIADOREF, cotizante => cotizante.CODAFILIADO, (familiar, cotizante) => new { familiar = familiar, cotizante = cotizante }
                 ).Where(x => x.cotizante.NUMERODOCUMENTO == codEmpleado.ToString() && x.familiar.ACTIVO == "1" && x.familiar.CODPARENTESCO != 7)
                 .Select(x => x.familiar).ToList();
            return dato.ToList();
        }

        /// <summary>
        /// Verifica si existe un afiliado en otro cotizante
        /// </summary>
        /// <param name="codEmpleado">código del empleado</param>
        /// <param name="numeroDocAfiliado">Número de Documento del afiliado</param>
        /// <param name="codTipoDoc">Tipo del Documento del afiliado</param>
        /// <returns></returns>
        public bool verifAfiliadoEnOtroCotizante(decimal? codEmpleado, string numeroDocAfiliado, decimal codTipoDoc)
        {
            var afiliado = _FMContexto.Afiliado_MFM.Where(x => x.NUMERODOCUMENTO == numeroDocAfiliado&& x.CODTIPODOCUMENTO == codTipoDoc && x.ACTIVO == "1").FirstOrDefault();
            if (afiliado != null)
            {
                var cotizante = _FMContexto.Afiliado_MFM.Where(x => x.CODAFILIADO == afiliado.CODAFILIADOREF).FirstOrDefault();
                // This returns true only when the first active row for that document hangs under a
                // contributor whose document text differs from codEmpleado. A dependent held under
                // the same employee yields false.
                if (cotizante != null && cotizante.NUMERODOCUMENTO != codEmpleado.ToString()) { return true; }
            }
            return false;

        }

        /// <summary>
        /// Metodo Actualiza protección laboral a los beneficiarios dl cotizante     
        /// </summary>
        /// <param name="afiliadoCotizante"></param>
        /// <returns></returns>
        public void ProteccionLaboralBeneficiarios(Afiliado_MFM afiliadoCotizante)
        {
            // This includes every dependent of the contributor, active or not. Nothing is written
            // until the SaveChanges after the loop, so an exception there leaves no row changed.
            var datos = _FMContexto.Afiliado_MFM.Where(x => x.CODAFILIADOREF == afiliadoCotizante.CODAFILIADO);

            foreach (var ob in datos)
            {
                ob.ESPROTECCIONLABORAL = "S";
                ob.FECHAINIPROTECCIONLAB = DateTime.Now;
                // The end date is computed from the current moment through SumaDiasHabiles with
                // arguments 1 and 30. The start and end dates each read DateTime.Now separately,
                // once per row.
                ob.FECHAFINPROTECCIONLAB = new UtilHGBD(Motor).SumaDiasHabiles(1, DateTime.Now, 30);
            }
            _FMContexto.SaveChanges();
        }

        /// <summary>
        /// Metodo que consulta afiliados por número de cédula de un Empleado 
        /// </summary>
        /// <param name="codEmp"></param>
        /// <returns></returns>
        public List<Afiliado_M> ListaAfiliados(decimal codEmp)
        {

            var codTipAfiliado = decimal.One;

            // When configuration 6425 reads "S", the contributor is searched with CODTIPOAFILIADO
            // 4 instead of 1. The dependents returned then depend on that setting.
            if(Motor.LeerConfiguracion(6425,"S") == "S")
            {
                codTipAfiliado = new Decimal(4);
            }

            var cotizante = _FMContexto.Afiliado_MFM.Where(x => x.NUMERODOCUMENTO.Equals(codEmp.ToString())
            && x.CODTIPOAFILIADO == codTipAfiliado).FirstOrDefault();
            if (cotizante != null)
            {
                return _FMContexto.Afiliado_M.Where(x => x.CODAFILIADOREF == cotizante.CODAFILIADO && x.ACTIVO == "1").ToList();
            }
            // Callers get null, not an empty list, when no contributor matches the document and
            // type.
            return null;
        }

        public List<Afiliado_M> ListaAfiliadosBeneficiarios(decimal codEmp)
        {
            var cotizante = _FMContexto.Afiliado_MFM.Where(x => x.NUMERODOCUMENTO.Equals(codEmp.ToString())).FirstOrDefault();
            if (cotizante != null)
            {
                // Only type 2 dependents are returned. The contributor is the first row with that
                // document, whatever its type.
                return _FMContexto.Afiliado_M.Where(x => x.CODAFILIADOREF == cotizante.CODAFILIADO && x.ACTIVO == "1" && x.CODTIPOAFILIADO == 2).ToList();
            }
            return null;
        }

        /// <summary>
        /// Metodo para consultar un afiliado al cual se desactivará la protección laboral
        /// </summary>
        /// <param name="NumeroDoc"></param>
        /// <returns></returns>
        public Afiliado_MFM ActualizarProteccionLaboral(string NumeroDoc)
        {
            // This matches on document number alone, with any type or status, and changes only the
            // first row found. The row is deactivated as well as losing its protection.
            var datos = _FMContexto.Afiliado_MFM.Where(x => x.NUMERODOCUMENTO.Equals(NumeroDoc)).FirstOrDefault();
            if (datos != null)
            {
                datos.ACTIVO = "0";
                datos.FECHAFINPROTECCIONLAB = DateTime.Now;
                datos.ESPROTECCIONLABORAL = "N";
                _FMContexto.SaveChanges();
                return datos;
            }
            // When no row matches, nothing is saved.
            return null;
        }

        /// <summary>
        /// Metodo que consulta los beneficiarios a desactivar su protección laboral
        /// </summary>
        /// <param name="codAfiliado"></param>
        /// <returns></returns>
        public void ActualizarProteccionLaboralBene(decimal codAfiliado)
        {
            var datos = _FMContexto.Afiliado_MFM.Where(x => x.CODAFILIADOREF == codAfiliado).ToList();
            if (datos != null)
            {
                foreach (var ob in datos)
                {
                    ob.ACTIVO = "0";
                    ob.FECHAFINPROTECCIONLAB = DateTime.Now;
                    ob.ESPROTECCIONLABORAL = "N";
                    // Each row is saved as soon as it is changed. A failure midway leaves the
                    // earlier rows already deactivated.
                    _FMContexto.SaveChanges();
                }

            }

        }

    }
}
