/*
 * Loads job position data through a connection created once in the constructor and released in
 * Dispose. CargarFiltro returns a command holding optional filter conditions, while
 * CargarCargoEmpresa fills dsFiltro with the company positions of one cargo, whose Filtro table
 * DataSourceFiltro exposes.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;

//PAQUETE: Humano.TP.BD.BD
namespace EvbeLio.EO.BD
{
    /// <summary>
    /// Consultas sobre Cargo_TPP
    /// Descripcion:
    /// Fabrica CargoBD
    /// </summary>
    public class CargoBD : BaseBD
    {
        #region Variables Locales


        private CargoDS dsCargo;
        private IDbCommand dcSelFiltro;
        private IDbConnection cnBD;
        private IDbDataAdapter daFiltro;

        public DataSet dsFiltro;



        #endregion
        
        #region Automaticos

        public CargoBD(Motor MotorBD)
            : base(MotorBD)
        {
            cnBD = Motor.CrearConnection();
            dsCargo = new CargoDS();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsCargo.Dispose();
            }
            cnBD = null;
            dsCargo = null;
            base.Dispose(disposing);
        }


        #endregion

        #region CargarFiltro
        /// <summary>
        /// Each non-blank argument appends a condition starting with AND to the text the new
        /// command holds: the code is bound as a parameter, and the description is upper-cased and
        /// split into LIKE terms by Motor.Sql.DividirParaLike. Blank or whitespace arguments add
        /// nothing.
        /// </summary>
        public IDbCommand CargarFiltro(string CodigoCargo, string Descripcion)
        {

            IDbCommand Comando = Motor.CrearCommand(cnBD);
            {
                if (!String.IsNullOrWhiteSpace(CodigoCargo))
                    Comando.CommandText += " AND CODCARGO = " + Motor.CrearParam(Comando, "CODCARGO", CodigoCargo);

                if (!String.IsNullOrWhiteSpace(Descripcion))
                    Comando.CommandText += " AND " + Motor.Sql.DividirParaLike(Descripcion.ToUpper(), "CARGO", Comando);

                return Comando;
          
            }
        
        }

        #endregion

        #region CargarCargoEmpresa
        public void CargarCargoEmpresa(string CodCar09)
        {
            dcSelFiltro = Motor.CrearCommand(cnBD);
            // Lists CodCargoEmpresa and CargoEmpresa from CargoEmpresa_TPP for one CodCargo, bound
            // as a parameter on dcSelFiltro.
            string query = "SELECT CodCargoEmpresa, CargoEmpresa FROM CargoEmpresa_TPP " +
                " WHERE CodCargo = " + Motor.CrearParam(dcSelFiltro, "CodCargo", CodCar09);

            dsFiltro = new CargoFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = query;
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);
            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }
        #endregion

        #region CargarFiltro

        public DataTable DataSourceFiltro
        {
            get
            {
                // dsFiltro stays null until CargarCargoEmpresa has run, so reading this earlier
                // throws.
                return dsFiltro.Tables["Filtro"];
            }
        }
      
        #endregion

    }
}
