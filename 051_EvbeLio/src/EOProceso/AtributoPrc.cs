/*
 * Wraps attribute data access for callers: each method creates a new AtributoBD or AtributoCargoBD
 * bound to the inherited Motor, forwards its arguments unchanged, and disposes that object on
 * leaving its using block. Query methods run the query first and then read the result from the
 * data object's DataSource. CargarFiltro differs: it checks its input and returns a built command.
 */
using System;
using EVROLIN.HG.Proceso;
using System.Data;
using EvbeLio.EO.BD;
using EvbeLio.EO.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Data.SqlClient;
using System.Data.Entity.SqlServer;
using static EvbeLio.EO.BD.AtributoDs;

namespace EOProceso
{
    public class AtributoPrc : BasePrc
    {
        public AtributoPrc(Motor motor) : base(motor) { }

        public IDbCommand CargarFiltro(string CodigoCargo, string Descripcion)
        {
            // A null, empty or whitespace CodigoCargo skips the numeric check, so only a non-blank
            // value that Validar.EsNumero rejects throws ApplicationException.
            if (!string.IsNullOrWhiteSpace(CodigoCargo) && !EVROLIN.HG.Comun.Validar.EsNumero(CodigoCargo)) throw new ApplicationException("Debe ingresar un número válido");

            // Unlike the other methods, there is no using block here, and the result is the
            // command itself rather than loaded data.
            AtributoBD atributoBD = new AtributoBD(Motor);
            return atributoBD.CargarFiltro(CodigoCargo,Descripcion);
        }

        public Atributo_TEODataTable Seleccionar(decimal CodAtributo)
        {
            using (AtributoBD atributoBD = new AtributoBD(Motor))
            {
                // The query fills DataSource on the data object, so DataSource must be read after
                // this call and before the using block disposes the object.
                atributoBD.Seleccionar(CodAtributo);
                // The cast assumes DataSource holds the typed Atributo_TEODataTable; any other
                // table type makes it throw InvalidCastException.
                return (Atributo_TEODataTable)atributoBD.DataSource;
            }
        }
        
        public void Insertar(decimal CodAtributo, decimal CodAtributoGrupo, decimal CodAtributoTipo, string Atributo, string Definicion, string Conducta, string CodCargoNivel)
        {
            using (AtributoBD atributoBD = new AtributoBD(Motor))
            {
                atributoBD.Insertar(CodAtributo, CodAtributoGrupo, CodAtributoTipo, Atributo, Definicion, Conducta, CodCargoNivel);
            }
        }

        public void Actualizar(decimal CodAtributo, decimal CodAtributoGrupo, decimal CodAtributoTipo, string Atributo, string Definicion, string Conducta, string CodCargoNivel)
        {
            using (AtributoBD atributoBD = new AtributoBD(Motor))
            {
                atributoBD.Actualizar(CodAtributo, CodAtributoGrupo, CodAtributoTipo, Atributo, Definicion, Conducta, CodCargoNivel);
            }
        }

        public string ValidaCodAtributo(decimal CodAtributo)
        {
            using (AtributoBD atributoBD = new AtributoBD(Motor))
            {
                // The string comes straight from AtributoBD.ValidaCodAtributo, with no check or
                // change here.
                return atributoBD.ValidaCodAtributo(CodAtributo);
            }
        }

        public void Borrar(decimal CodAtributo)
        {
            using (AtributoBD atributoBD = new AtributoBD(Motor))
            {
                atributoBD.Borrar(CodAtributo);
            }
        }

        /// <summary>
        /// Open-attribute checks go through AtributoCargoBD rather than AtributoBD, each with its
        /// own disposed instance.
        /// </summary>
        public bool ExisteAtributoCargoAbierto(decimal CodAtributo, string CodCargo, decimal CodManualCargo , bool esNuevoModelo)
        {
            using (AtributoCargoBD atributoCargoBD = new AtributoCargoBD(Motor))
            {
                return atributoCargoBD.ExisteAtributoCargoAbierto(CodAtributo, CodCargo, CodManualCargo , esNuevoModelo);
            }
        }

        public bool ExisteAtributoCargoEmpresaAbierto(decimal CodAtributo, string CodCargoEmpresa, decimal CodManualCargo, decimal Nivel, bool esNuevoModelo)
        {
            using (AtributoCargoBD atributoCargoBD = new AtributoCargoBD(Motor))
            {
                return atributoCargoBD.ExisteAtributoCargoEmpresaAbierto(CodAtributo, CodCargoEmpresa, CodManualCargo, Nivel, esNuevoModelo);
            }
        }

        /// <summary>
        /// Omitted CodCargo, CodCargoEmpresa and Nivel arrive as empty strings and are passed on
        /// unchanged.
        /// </summary>
        public bool ExisteAtributosAbiertosXFecha(decimal CodAtributo, decimal CodManualCargo, DateTime FechaIni, string CodCargo = "", string CodCargoEmpresa = "", string Nivel = "")
        {
            using (AtributoCargoBD atributoCargoBD = new AtributoCargoBD(Motor))
            {
                return atributoCargoBD.ExisteAtributosAbiertosXFecha(CodAtributo, CodManualCargo, FechaIni, CodCargo, CodCargoEmpresa, Nivel);
            }
        }

        public DataTable SeleccionarAtributosPorGrupo(decimal codAtributoGrupo)
        {
            using (AtributoBD atributoBD = new AtributoBD(Motor))
            {
                atributoBD.SeleccionarAtributosPorGrupo(codAtributoGrupo);
                // Returned as an untyped DataTable, read after the query and before disposal, as
                // in Seleccionar.
                return atributoBD.DataSource;
            }
        }
    }
}
