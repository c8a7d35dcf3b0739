/*
 * Dispatches Thrift calls for the database service by method name. Process reads a message header
 * and looks up the name in processMap_. It then passes the sequence id and both protocols to the
 * matching handler. Each handler decodes its argument struct, finishes reading the request, calls
 * the ISync implementation held in iface_, and writes either a Reply holding its result struct or
 * an Exception message. A TTransportException is rethrown out of the handler, while any other
 * failure is logged to standard error and sent to the client as an internal error. The constructor
 * must run first, since it fills the map that incoming names are matched against.
 */
using System;
using System.Collections.Generic;

namespace PELVEBEX {
public partial class DatabaseService {
  public partial class Processor : Thrift.TProcessor {
    /// <summary>
    /// Stores the service implementation and maps each wire method name to its handler. Keys are
    /// compared with the default ordinal, case-sensitive string comparer, so a client sending
    /// "makenewjob" would get the unknown-method reply rather than MakeNewJob_Process. Assigning
    /// through the indexer means a repeated name would silently replace the earlier handler instead
    /// of throwing.
    /// </summary>
    public Processor(ISync iface) {
      // Every handler forwards to this object. If it were null, the first call in a handler would
      // throw a NullReferenceException inside its try block, and that would be logged and reported
      // to the client as an internal error rather than crashing Process.
      iface_ = iface;
      processMap_["MakeNewJob"] = MakeNewJob_Process;
      processMap_["ApplyRecipeToJob"] = ApplyRecipeToJob_Process;
      processMap_["ApplyMaterialDefaultsToJob"] = ApplyMaterialDefaultsToJob_Process;
      processMap_["SetMaterialId"] = SetMaterialId_Process;
      processMap_["GetExistingJobFromPelvebexControl"] = GetExistingJobFromPelvebexControl_Process;
      processMap_["GetDriverModeReferenceLaserSystem"] = GetDriverModeReferenceLaserSystem_Process;
      processMap_["GetSettingsModeReferenceLaserSystem"] = GetSettingsModeReferenceLaserSystem_Process;
      processMap_["GetJobConstraints"] = GetJobConstraints_Process;
      processMap_["PrepareJobToRun"] = PrepareJobToRun_Process;
      processMap_["GetJobProblems"] = GetJobProblems_Process;
      processMap_["UpdateRecipeBasedOnJob"] = UpdateRecipeBasedOnJob_Process;
      processMap_["CreateRecipeBasedOnJob"] = CreateRecipeBasedOnJob_Process;
      processMap_["SaveJobToPelvebexControl"] = SaveJobToPelvebexControl_Process;
      processMap_["GetMasterList"] = GetMasterList_Process;
      processMap_["GetCategory"] = GetCategory_Process;
      processMap_["GetCategoriesMeta"] = GetCategoriesMeta_Process;
      processMap_["CreateCategory"] = CreateCategory_Process;
      processMap_["UpdateCategory"] = UpdateCategory_Process;
      processMap_["DeleteCategory"] = DeleteCategory_Process;
      processMap_["RenameCategory"] = RenameCategory_Process;
      processMap_["SetCategoryVisibility"] = SetCategoryVisibility_Process;
      processMap_["CloneMaterial"] = CloneMaterial_Process;
      processMap_["GetMaterial"] = GetMaterial_Process;
      processMap_["GetDefaultRecipeId"] = GetDefaultRecipeId_Process;
      processMap_["GetMaterialName"] = GetMaterialName_Process;
      processMap_["CreateMaterial"] = CreateMaterial_Process;
      processMap_["UpdateMaterial"] = UpdateMaterial_Process;
      processMap_["DeleteMaterial"] = DeleteMaterial_Process;
      processMap_["RenameMaterial"] = RenameMaterial_Process;
      processMap_["SetMaterialVisibility"] = SetMaterialVisibility_Process;
      processMap_["SetMaterialDefaults"] = SetMaterialDefaults_Process;
      processMap_["GetMaterialDefaults"] = GetMaterialDefaults_Process;
      processMap_["GetMaterialId"] = GetMaterialId_Process;
      processMap_["GetParentRecipeId"] = GetParentRecipeId_Process;
      processMap_["SetRecipeVisibility"] = SetRecipeVisibility_Process;
      processMap_["DeleteRecipe"] = DeleteRecipe_Process;
      processMap_["RenameRecipe"] = RenameRecipe_Process;
      processMap_["StorePowerTable"] = StorePowerTable_Process;
      processMap_["GetPowerTable"] = GetPowerTable_Process;
      processMap_["GetFiberDataForLaser"] = GetFiberDataForLaser_Process;
      processMap_["SetFiberDataForLaser"] = SetFiberDataForLaser_Process;
      processMap_["GetRasterDataForLaser"] = GetRasterDataForLaser_Process;
      processMap_["SetRasterDataForLaser"] = SetRasterDataForLaser_Process;
      processMap_["GetMarkDataForLaser"] = GetMarkDataForLaser_Process;
      processMap_["SetMarkDataForLaser"] = SetMarkDataForLaser_Process;
      processMap_["GetCutDataForLaser"] = GetCutDataForLaser_Process;
      processMap_["SetCutDataForLaser"] = SetCutDataForLaser_Process;
      processMap_["AddCutDataForLaser"] = AddCutDataForLaser_Process;
      processMap_["GetStampsMeta"] = GetStampsMeta_Process;
      processMap_["GetStamp"] = GetStamp_Process;
      processMap_["StoreStamp"] = StoreStamp_Process;
    }

    /// <summary>
    /// Field initializers run before the constructor body, so the dictionary already exists when
    /// the constructor registers entries. Being protected, a subclass can add or override entries
    /// after base construction.
    /// </summary>
    protected Dictionary<string, ProcessFunction> processMap_ = new Dictionary<string, ProcessFunction>();

    /// <summary>
    /// Handles exactly one request message per call. It returns false only when a
    /// System.IO.IOException escapes; it returns true after a normal reply, an exception reply, or
    /// an unknown-method reply. Other exceptions, including a TTransportException rethrown by a
    /// handler, are not caught here and leave Process to its caller.
    /// </summary>
    public bool Process(Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      try {
        Thrift.Protocol.TMessage msg = iprot.ReadMessageBegin();
        ProcessFunction fn;
        // TryGetValue leaves fn null when the name is not registered, so the null check below
        // covers both an unknown name and a name registered with a null delegate.
        processMap_.TryGetValue(msg.Name, out fn);
        if (fn == null) {
          // The arguments of an unknown call are never decoded, so the whole struct is skipped
          // generically. Without this, the next ReadMessageBegin on a persistent connection would
          // start in the middle of leftover argument bytes.
          Thrift.Protocol.TProtocolUtil.Skip(iprot, Thrift.Protocol.TType.Struct);
          iprot.ReadMessageEnd();
          // The offending name is echoed into the text, e.g. a call named Foo yields "Invalid
          // method name: 'Foo'".
          Thrift.TApplicationException x = new Thrift.TApplicationException (Thrift.TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '"+msg.Name+"'");
          // The reply reuses the request's sequence id and keeps the original name, so the client
          // can pair this exception with the call it made.
          oprot.WriteMessageBegin(new Thrift.Protocol.TMessage(msg.Name, Thrift.Protocol.TMessageType.Exception, msg.SeqID)); 
          x.Write(oprot);
          oprot.WriteMessageEnd();
          // The unknown method is answered and the stream stays aligned, so this counts as handled
          // and returns true.
          oprot.Transport.Flush();
          return true;
        }
        // From here on, the handler owns the rest of the exchange: reading the arguments, ending
        // the input message, writing the reply or exception, and flushing.
        fn(msg.SeqID, iprot, oprot);
      } catch (System.IO.IOException) {
        // An I/O failure while reading or writing means the connection is unusable, which is
        // reported through the false return.
        return false;
      }
      return true;
    }

    /// <summary>
    /// Handler for MakeNewJob, which takes no arguments. The empty argument struct is still read so
    /// the field stop marker is consumed and the input is positioned at the message end. The
    /// pattern below is shared by every handler in the class.
    /// </summary>
    public void MakeNewJob_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      MakeNewJob_args args = new MakeNewJob_args();
      args.Read(iprot);
      // The input message is closed before the service is called. This way the request is fully
      // consumed even when the service call throws and an exception reply is written instead.
      iprot.ReadMessageEnd();
      MakeNewJob_result result = new MakeNewJob_result();
      try {
        // Success is assigned only if the service call returns. If it throws, nothing has been
        // written to oprot yet, so the catch below can start a fresh Exception message.
        result.Success = iface_.MakeNewJob();
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("MakeNewJob", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        // The full exception text, including the stack trace, goes only to the server's standard
        // error. The client receives just the generic internal-error message built below.
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        // The client sees InternalError with a fixed message, so no detail of the underlying
        // exception crosses the wire.
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("MakeNewJob", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      // These run after both the reply and the exception path, so each path ends and flushes its
      // message the same way.
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Applies a recipe to a job. The recipe id is passed first and the job second, and the
    /// service's return value becomes the reply's Success field.
    /// </summary>
    public void ApplyRecipeToJob_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      ApplyRecipeToJob_args args = new ApplyRecipeToJob_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      ApplyRecipeToJob_result result = new ApplyRecipeToJob_result();
      try {
        // The job arrives as a decoded struct. The returned value is sent back whole, so any
        // change to the job reaches the client only through this result.
        result.Success = iface_.ApplyRecipeToJob(args.RecipeID, args.Job);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("ApplyRecipeToJob", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("ApplyRecipeToJob", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Same shape as ApplyRecipeToJob, but it identifies a material instead of a recipe and calls
    /// the material-defaults operation.
    /// </summary>
    public void ApplyMaterialDefaultsToJob_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      ApplyMaterialDefaultsToJob_args args = new ApplyMaterialDefaultsToJob_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      ApplyMaterialDefaultsToJob_result result = new ApplyMaterialDefaultsToJob_result();
      try {
        // The material id comes first and the job second. The reply carries whatever the service
        // returns in Success.
        result.Success = iface_.ApplyMaterialDefaultsToJob(args.MaterialID, args.Job);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("ApplyMaterialDefaultsToJob", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("ApplyMaterialDefaultsToJob", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Sets the material id on a job. The arguments are in the same order as
    /// ApplyMaterialDefaultsToJob: material id, then job.
    /// </summary>
    public void SetMaterialId_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      SetMaterialId_args args = new SetMaterialId_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      SetMaterialId_result result = new SetMaterialId_result();
      try {
        // The service result is written back as Success. The client gets the job state only from
        // this returned value.
        result.Success = iface_.SetMaterialId(args.MaterialID, args.Job);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("SetMaterialId", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("SetMaterialId", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Loads a stored job by its id. The single JobId argument is forwarded unchanged.
    /// </summary>
    public void GetExistingJobFromPelvebexControl_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      GetExistingJobFromPelvebexControl_args args = new GetExistingJobFromPelvebexControl_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      GetExistingJobFromPelvebexControl_result result = new GetExistingJobFromPelvebexControl_result();
      try {
        // If no job matches, the outcome depends on the service. A throw becomes an internal-error
        // reply, while a returned value is written as Success.
        result.Success = iface_.GetExistingJobFromPelvebexControl(args.JobId);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetExistingJobFromPelvebexControl", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetExistingJobFromPelvebexControl", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Looks up the reference laser system for driver mode, given the printer's laser system from
    /// the arguments.
    /// </summary>
    public void GetDriverModeReferenceLaserSystem_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      GetDriverModeReferenceLaserSystem_args args = new GetDriverModeReferenceLaserSystem_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      GetDriverModeReferenceLaserSystem_result result = new GetDriverModeReferenceLaserSystem_result();
      try {
        // The PrinterLaserSystem argument is passed as read, with no checking in this handler.
        result.Success = iface_.GetDriverModeReferenceLaserSystem(args.PrinterLaserSystem);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetDriverModeReferenceLaserSystem", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetDriverModeReferenceLaserSystem", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Counterpart of the driver-mode lookup for settings mode. It takes the job's current
    /// reference laser system rather than a printer one.
    /// </summary>
    public void GetSettingsModeReferenceLaserSystem_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      GetSettingsModeReferenceLaserSystem_args args = new GetSettingsModeReferenceLaserSystem_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      GetSettingsModeReferenceLaserSystem_result result = new GetSettingsModeReferenceLaserSystem_result();
      try {
        // The value is forwarded unchanged, and the service's answer is returned in Success.
        result.Success = iface_.GetSettingsModeReferenceLaserSystem(args.JobCurrentReferenceLaserSystem);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetSettingsModeReferenceLaserSystem", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetSettingsModeReferenceLaserSystem", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Computes constraints for a submitted job. The only input is the Job struct.
    /// </summary>
    public void GetJobConstraints_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      GetJobConstraints_args args = new GetJobConstraints_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      GetJobConstraints_result result = new GetJobConstraints_result();
      try {
        // The reply contains only what the service returns, written under the GetJobConstraints
        // name with the request's sequence id.
        result.Success = iface_.GetJobConstraints(args.Job);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetJobConstraints", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetJobConstraints", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Prepares a job for running and returns the service's result. It uses the same read, call and
    /// reply sequence as the other handlers.
    /// </summary>
    public void PrepareJobToRun_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      PrepareJobToRun_args args = new PrepareJobToRun_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      PrepareJobToRun_result result = new PrepareJobToRun_result();
      try {
        // The Job argument is the only input. Any failure inside the service surfaces to the
        // client as a generic internal error, not as a typed result.
        result.Success = iface_.PrepareJobToRun(args.Job);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("PrepareJobToRun", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("PrepareJobToRun", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Reports problems for a job. The second argument is a flag that is passed through to the
    /// service unchanged.
    /// </summary>
    public void GetJobProblems_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      GetJobProblems_args args = new GetJobProblems_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      GetJobProblems_result result = new GetJobProblems_result();
      try {
        // Both arguments go to the service in the order they are declared here: job first, then
        // the OnlyCheckAutoPensWithEnabledLasers flag.
        result.Success = iface_.GetJobProblems(args.Job, args.OnlyCheckAutoPensWithEnabledLasers);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetJobProblems", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetJobProblems", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Updates a recipe from a job. The service call returns nothing, so the result struct is
    /// written with no Success value.
    /// </summary>
    public void UpdateRecipeBasedOnJob_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      UpdateRecipeBasedOnJob_args args = new UpdateRecipeBasedOnJob_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      UpdateRecipeBasedOnJob_result result = new UpdateRecipeBasedOnJob_result();
      try {
        // Success is not assigned, so an empty result struct is written as a Reply. The client
        // learns only that the call finished without an exception.
        iface_.UpdateRecipeBasedOnJob(args.RecipeID, args.Job);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("UpdateRecipeBasedOnJob", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("UpdateRecipeBasedOnJob", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Creates a recipe from a job and a name. Unlike ApplyRecipeToJob, the job comes first here.
    /// </summary>
    public void CreateRecipeBasedOnJob_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      CreateRecipeBasedOnJob_args args = new CreateRecipeBasedOnJob_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      CreateRecipeBasedOnJob_result result = new CreateRecipeBasedOnJob_result();
      try {
        // The job is passed first and the name second. The service's return value is sent back as
        // Success.
        result.Success = iface_.CreateRecipeBasedOnJob(args.Job, args.Name);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("CreateRecipeBasedOnJob", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("CreateRecipeBasedOnJob", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Saves a job through the service, whose call returns nothing. The reply is the empty result
    /// struct.
    /// </summary>
    public void SaveJobToPelvebexControl_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      SaveJobToPelvebexControl_args args = new SaveJobToPelvebexControl_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      SaveJobToPelvebexControl_result result = new SaveJobToPelvebexControl_result();
      try {
        // No value is captured here. A Reply message means the save returned normally, while any
        // thrown exception other than a transport one becomes an internal error.
        iface_.SaveJobToPelvebexControl(args.Job);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("SaveJobToPelvebexControl", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("SaveJobToPelvebexControl", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Fetches the master list. It takes no arguments, but the empty argument struct must still be
    /// read to consume the request body.
    /// </summary>
    public void GetMasterList_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      GetMasterList_args args = new GetMasterList_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      GetMasterList_result result = new GetMasterList_result();
      try {
        // The whole value returned by the service is serialized into the reply's Success field.
        result.Success = iface_.GetMasterList();
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetMasterList", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetMasterList", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Fetches one category by id. The CategoryID argument is forwarded unchanged.
    /// </summary>
    public void GetCategory_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      GetCategory_args args = new GetCategory_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      GetCategory_result result = new GetCategory_result();
      try {
        // How an unknown id is handled is left to the service. A thrown exception becomes an
        // internal-error reply.
        result.Success = iface_.GetCategory(args.CategoryID);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetCategory", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetCategory", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Fetches metadata for all categories. Like GetMasterList, it takes no arguments and still
    /// reads the empty argument struct.
    /// </summary>
    public void GetCategoriesMeta_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      GetCategoriesMeta_args args = new GetCategoriesMeta_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      GetCategoriesMeta_result result = new GetCategoriesMeta_result();
      try {
        // The service's return value is sent back as Success under the GetCategoriesMeta name.
        result.Success = iface_.GetCategoriesMeta();
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetCategoriesMeta", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("GetCategoriesMeta", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Creates a category from the submitted Category struct and returns the service's result.
    /// </summary>
    public void CreateCategory_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) {
      CreateCategory_args args = new CreateCategory_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      CreateCategory_result result = new CreateCategory_result();
      try {
        // The struct is passed exactly as decoded. The returned value, not the submitted one, is
        // what the client receives.
        result.Success = iface_.CreateCategory(args.Category);
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("CreateCategory", Thrift.Protocol.TMessageType.Reply, seqid)); 
        result.Write(oprot);
      } catch (Thrift.Transport.TTransportException) {
        throw;
      } catch (Exception ex) {
        Console.Error.WriteLine("Error occurred in processor:");
        Console.Error.WriteLine(ex.ToString());
        Thrift.TApplicationException x = new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.InternalError," Internal error.");
        oprot.WriteMessageBegin(new Thrift.Protocol.TMessage("CreateCategory", Thrift.Protocol.TMessageType.Exception, seqid)); 
        x.Write(oprot);
      }
      // The end-and-flush sequence is shared by this handler's reply and exception paths, like
      // every other handler in the class.
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

  }

}
}
