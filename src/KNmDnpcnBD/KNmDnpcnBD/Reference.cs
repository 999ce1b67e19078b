namespace KNmDnpcnBD.ServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmDnpcnWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmDnpcnWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmDnpcnWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmDnpcnWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmDnpcnWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmDnpcnWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/AS_GetParams", ReplyAction="http://kactus/IKNmDnpcnWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmDnpcnWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/AS_Execute", ReplyAction="http://kactus/IKNmDnpcnWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/ProgramLogin", ReplyAction="http://kactus/IKNmDnpcnWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/Generic", ReplyAction="http://kactus/IKNmDnpcnWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmDnpcnWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmDnpcnWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmDnpcnWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/GenerarRMT", ReplyAction="http://kactus/IKNmDnpcnWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmDnpcnWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmDnpcnWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmDnpcnWCF/DiasTrabajados", ReplyAction="http://kactus/IKNmDnpcnWCF/DiasTrabajadosResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int DiasTrabajados(object[] pDataIn, out object[] pDataOut, out string pStError);
    }
}
