using System.Data;

// The designer files of these typed DataSets are not in the first commit. Written in their
// plainest form: the DataSet and the tables that the BD classes of this folder fill and read
// (their columns come from each query when Motor.CargarDatos fills the table).
namespace EvbeLio.EO.BD
{
    public class AtributoDs : DataSet
    {
        public AtributoDs() { DataSetName = "AtributoDs"; Tables.Add("Atributo_TEO"); }
    }

    public class AtributoCargoDS : DataSet
    {
        public AtributoCargoDS() { DataSetName = "AtributoCargoDS"; Tables.Add("AtributoCargo_TEO"); }
    }

    public class AtributoOcurrenciaDS : DataSet
    {
        public AtributoOcurrenciaDS() { DataSetName = "AtributoOcurrenciaDS"; Tables.Add("AtributoCargoOcurrencia_TEO"); }
    }

    public class CargoDS : DataSet
    {
        public CargoDS() { DataSetName = "CargoDS"; }
    }

    public class CargoFltDs : DataSet
    {
        public CargoFltDs() { DataSetName = "CargoFltDs"; Tables.Add("Filtro"); }
    }

    public class CargoDepOcurrenciaDs : DataSet
    {
        public CargoDepOcurrenciaDs()
        {
            DataSetName = "CargoDepOcurrenciaDs";
            Tables.Add("CargoDepOcurrencia_TEO");
            Tables.Add("Filtro");
            Tables.Add("Vacante");
            Tables.Add("VinculacionDetActual");
        }
    }

    public class CargoDependenciaDS : DataSet
    {
        public CargoDependenciaDS() { DataSetName = "CargoDependenciaDS"; Tables.Add("CargoDependencia_TEO"); }
    }

    public class CargoEmpresaEnfasisDs : DataSet
    {
        public CargoEmpresaEnfasisDs() { DataSetName = "CargoEmpresaEnfasisDs"; Tables.Add("CargoEmpresaEnfasis_TEO"); Tables.Add("Filtro"); }
    }

    public class DependenciaDS : DataSet
    {
        public DependenciaDS() { DataSetName = "DependenciaDS"; Tables.Add("Dependencia_TEO"); }
    }

    public class EnfasisDs : DataSet
    {
        public EnfasisDs() { DataSetName = "EnfasisDs"; Tables.Add("Enfasis_TEO"); Tables.Add("CargoEmpresaEnfasis"); Tables.Add("Filtro"); }
    }

    public class IntegracionDUEDS : DataSet
    {
        public IntegracionDUEDS() { DataSetName = "IntegracionDUEDS"; Tables.Add("IntegracionDUE_TEO"); }
    }

    public class ManualCargoDs : DataSet
    {
        public ManualCargoDs() { DataSetName = "ManualCargoDs"; Tables.Add("ManualCargo_TEO"); Tables.Add("Filtro"); }
    }

    public class MetaDS : DataSet
    {
        public MetaDS() { DataSetName = "MetaDS"; Tables.Add("Meta_TEO"); Tables.Add("MetaDependencia_TEO"); }
    }

    public class OcurrenciaHistoriaDs : DataSet
    {
        public OcurrenciaHistoriaDs()
        {
            DataSetName = "OcurrenciaHistoriaDs";
            Tables.Add("OCURRENCIAHISTORIA_TEO");
            Tables.Add("OCURRENCIAHISTORIARESGUARDO_TEO");
            Tables.Add("Reemplazos");
        }
    }
}
