/*
 * Client side of the DatabaseService RPC for jobs, recipes and materials, built on the Thrift
 * protocol and transport types. Each remote operation has five members that chain together: a
 * blocking call runs Begin_X, which runs send_X; then End_X finishes the flush and runs recv_X.
 * send_X writes a call message to oprot_ and starts an asynchronous flush. recv_X reads the reply
 * from iprot_ and returns its success value or throws. The XAsync methods run the blocking call on
 * a thread-pool task. Both protocols are shared by every call, so one call must be fully read
 * before the next is sent.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace PELVEBEX
{
  public partial class DatabaseService
  {

    public partial class Client : IDisposable, Iface, ISync, IAsync
    {
      /// <summary>
      /// Protocol that every recv_ method reads replies from. Dispose disposes it when it is not
      /// null.
      /// </summary>
      protected TProtocol iprot_;
      /// <summary>
      /// Protocol that every send_ method writes call messages to. Its Transport also does the
      /// flush that each End_ method waits on.
      /// </summary>
      protected TProtocol oprot_;
      /// <summary>
      /// Sequence number written into each outgoing call header. recv_ methods read the reply
      /// header but never compare its sequence id with this value.
      /// </summary>
      protected int seqid_;

      /// <summary>
      /// Exposes the reply protocol so callers can reach its transport, for example to open or
      /// close it.
      /// </summary>
      public TProtocol InputProtocol
      {
        get { return iprot_;}
      }
      /// <summary>
      /// Exposes the call protocol. With the single-argument constructor it is the same object as
      /// InputProtocol.
      /// </summary>
      public TProtocol OutputProtocol
      {
        get { return oprot_;}
      }


      #region " IDisposable Support "
      /// <summary>
      /// Set by Dispose(bool) so that a second Dispose call does not dispose the protocols again.
      /// </summary>
      private bool _IsDisposed;

      // IDisposable
      public void Dispose()
      {
        Dispose(true);
      }

      /// <summary>
      /// Standard dispose pattern. Only when disposing is true are the two protocols cast to
      /// IDisposable and disposed. The flag is set in both cases.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
        if (!_IsDisposed)
        {
          // With disposing false, as when called from a finalizer, the managed protocol objects
          // are left alone.
          if (disposing)
          {
              if(iprot_ != null)
              {
                  ((IDisposable)iprot_).Dispose();
              }
              if(oprot_ != null)
              {
                  ((IDisposable)oprot_).Dispose();
              }
          }
        }
        // This runs outside the if, so the client counts as disposed after the first call whatever
        // the value of disposing.
        _IsDisposed = true;
      }


      #endregion

    /// <summary>
    /// Uses one protocol for both directions, so iprot_ and oprot_ end up holding the same object.
    /// </summary>
    public Client(TProtocol prot) : this(prot, prot)
    {
    }

    /// <summary>
    /// Stores the two protocols as given without checking for null. A null here shows up later as
    /// an exception in the first send or recv.
    /// </summary>
    public Client(TProtocol iprot, TProtocol oprot)
    {
      iprot_ = iprot;
      oprot_ = oprot;
    }

          
      /// <summary>
      /// Starts MakeNewJob. The call message is fully serialized before this returns, and only the
      /// flush runs asynchronously. The returned IAsyncResult must be passed to End_MakeNewJob.
      /// </summary>
      public IAsyncResult Begin_MakeNewJob(AsyncCallback callback, object state)
      {
        return send_MakeNewJob(callback, state);
      }

      /// <summary>
      /// Waits for the flush started by Begin_MakeNewJob and then reads the reply synchronously.
      /// The flush must finish before the reply is read, because the server only answers a fully
      /// sent call.
      /// </summary>
      public PrintSettings End_MakeNewJob(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_MakeNewJob();
      }

    /// <summary>
    /// Runs the blocking MakeNewJob on a thread-pool task. The network I/O still blocks that pool
    /// thread, and exceptions from recv_MakeNewJob surface when the task is awaited.
    /// </summary>
    public async System.Threading.Tasks.Task<PrintSettings> MakeNewJobAsync()
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            return MakeNewJob();
        });
    }

      /// <summary>
      /// Blocking form: Begin with no callback or state, then End right away, so the caller waits
      /// for both the flush and the reply.
      /// </summary>
      public PrintSettings MakeNewJob()
      {
        var asyncResult = Begin_MakeNewJob(null, null);
        return End_MakeNewJob(asyncResult);
      }

      /// <summary>
      /// Writes the MakeNewJob call, which has an empty argument struct, as one message. It then
      /// starts flushing the buffered bytes with the caller's callback and state.
      /// </summary>
      public IAsyncResult send_MakeNewJob(AsyncCallback callback, object state)
      {
        // The header carries the method name, the Call type and seqid_. The server dispatches on
        // the name, so it must match the service definition exactly.
        oprot_.WriteMessageBegin(new TMessage("MakeNewJob", TMessageType.Call, seqid_));
        // MakeNewJob takes no parameters, but an args struct is still written so the message body
        // has the expected struct framing.
        var args = new MakeNewJob_args();
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        // BeginFlush sends what the protocol buffered. Until EndFlush is called, the call may not
        // be on the wire yet.
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// Reads the next message on iprot_ as the MakeNewJob reply. An Exception-type message
      /// becomes a thrown TApplicationException. Otherwise the result struct's success field is
      /// returned if the server set it.
      /// </summary>
      public PrintSettings recv_MakeNewJob()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        // The server sends an Exception message when it could not run the call, for example an
        // unknown method or an error while processing.
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          // Ends the message before throwing, so the input stream sits at the start of the next
          // reply and the client stays usable.
          iprot_.ReadMessageEnd();
          throw x;
        }
        MakeNewJob_result result = new MakeNewJob_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // The isset flag, not a null check, decides whether a value came back. A result struct
        // with no success field falls through to the throw below.
        if (result.__isset.success) {
          return result.Success;
        }
        // A reply without a success value raises MissingResult, so this method never returns a
        // default PrintSettings.
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "MakeNewJob failed: unknown result");
      }

      /// <summary>
      /// Same send/flush pattern as MakeNewJob, with a recipe id and a job as arguments. The reply
      /// is an updated PrintSettings read by End_ApplyRecipeToJob.
      /// </summary>
      public IAsyncResult Begin_ApplyRecipeToJob(AsyncCallback callback, object state, int recipeID, PrintSettings job)
      {
        return send_ApplyRecipeToJob(callback, state, recipeID, job);
      }

      public PrintSettings End_ApplyRecipeToJob(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_ApplyRecipeToJob();
      }

    /// <summary>
    /// Thread-pool wrapper around the blocking ApplyRecipeToJob. recipeID and job are captured by
    /// the lambda and sent when the task runs.
    /// </summary>
    public async System.Threading.Tasks.Task<PrintSettings> ApplyRecipeToJobAsync(int recipeID, PrintSettings job)
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            return ApplyRecipeToJob(recipeID, job);
        });
    }

      public PrintSettings ApplyRecipeToJob(int recipeID, PrintSettings job)
      {
        var asyncResult = Begin_ApplyRecipeToJob(null, null, recipeID, job);
        return End_ApplyRecipeToJob(asyncResult);
      }

      public IAsyncResult send_ApplyRecipeToJob(AsyncCallback callback, object state, int recipeID, PrintSettings job)
      {
        // The name string here must match the service method. recv_ApplyRecipeToJob does not check
        // the reply name.
        oprot_.WriteMessageBegin(new TMessage("ApplyRecipeToJob", TMessageType.Call, seqid_));
        var args = new ApplyRecipeToJob_args();
        // Both fields are set on the args struct before Write, so both are serialized into the
        // call.
        args.RecipeID = recipeID;
        args.Job = job;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// Same reply handling as recv_MakeNewJob: an Exception message throws, success is returned,
      /// and a missing success gives MissingResult.
      /// </summary>
      public PrintSettings recv_ApplyRecipeToJob()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        ApplyRecipeToJob_result result = new ApplyRecipeToJob_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "ApplyRecipeToJob failed: unknown result");
      }

      /// <summary>
      /// Starts ApplyMaterialDefaultsToJob with a material id and a job. It shares iprot_ and
      /// oprot_ with every other call, so it must not overlap another call on this client.
      /// </summary>
      public IAsyncResult Begin_ApplyMaterialDefaultsToJob(AsyncCallback callback, object state, int materialID, PrintSettings job)
      {
        return send_ApplyMaterialDefaultsToJob(callback, state, materialID, job);
      }

      public PrintSettings End_ApplyMaterialDefaultsToJob(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_ApplyMaterialDefaultsToJob();
      }

    /// <summary>
    /// Task wrapper around the blocking ApplyMaterialDefaultsToJob. Two such tasks started together
    /// on one client would share the same protocols.
    /// </summary>
    public async System.Threading.Tasks.Task<PrintSettings> ApplyMaterialDefaultsToJobAsync(int materialID, PrintSettings job)
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            return ApplyMaterialDefaultsToJob(materialID, job);
        });
    }

      public PrintSettings ApplyMaterialDefaultsToJob(int materialID, PrintSettings job)
      {
        var asyncResult = Begin_ApplyMaterialDefaultsToJob(null, null, materialID, job);
        return End_ApplyMaterialDefaultsToJob(asyncResult);
      }

      public IAsyncResult send_ApplyMaterialDefaultsToJob(AsyncCallback callback, object state, int materialID, PrintSettings job)
      {
        oprot_.WriteMessageBegin(new TMessage("ApplyMaterialDefaultsToJob", TMessageType.Call, seqid_));
        var args = new ApplyMaterialDefaultsToJob_args();
        // Material id and job go into the args struct in the same way as in send_ApplyRecipeToJob.
        args.MaterialID = materialID;
        args.Job = job;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// Returns the job as the server sent it back. The caller gets a new deserialized
      /// PrintSettings, not the object that was passed in.
      /// </summary>
      public PrintSettings recv_ApplyMaterialDefaultsToJob()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        ApplyMaterialDefaultsToJob_result result = new ApplyMaterialDefaultsToJob_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "ApplyMaterialDefaultsToJob failed: unknown result");
      }

      /// <summary>
      /// Starts SetMaterialId. Its arguments and reply type match ApplyMaterialDefaultsToJob, but
      /// the message name is different.
      /// </summary>
      public IAsyncResult Begin_SetMaterialId(AsyncCallback callback, object state, int materialID, PrintSettings job)
      {
        return send_SetMaterialId(callback, state, materialID, job);
      }

      public PrintSettings End_SetMaterialId(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_SetMaterialId();
      }

    public async System.Threading.Tasks.Task<PrintSettings> SetMaterialIdAsync(int materialID, PrintSettings job)
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            return SetMaterialId(materialID, job);
        });
    }

      public PrintSettings SetMaterialId(int materialID, PrintSettings job)
      {
        var asyncResult = Begin_SetMaterialId(null, null, materialID, job);
        return End_SetMaterialId(asyncResult);
      }

      public IAsyncResult send_SetMaterialId(AsyncCallback callback, object state, int materialID, PrintSettings job)
      {
        // The message name SetMaterialId is all that tells this call apart from
        // ApplyMaterialDefaultsToJob on the wire.
        oprot_.WriteMessageBegin(new TMessage("SetMaterialId", TMessageType.Call, seqid_));
        var args = new SetMaterialId_args();
        args.MaterialID = materialID;
        args.Job = job;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// Reads the SetMaterialId reply. Error handling is the same as in the other recv_ methods.
      /// </summary>
      public PrintSettings recv_SetMaterialId()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SetMaterialId_result result = new SetMaterialId_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "SetMaterialId failed: unknown result");
      }

      /// <summary>
      /// Starts the call that asks for a stored job by jobId. The only argument is the integer id.
      /// </summary>
      public IAsyncResult Begin_GetExistingJobFromPelvebexControl(AsyncCallback callback, object state, int jobId)
      {
        return send_GetExistingJobFromPelvebexControl(callback, state, jobId);
      }

      public PrintSettings End_GetExistingJobFromPelvebexControl(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetExistingJobFromPelvebexControl();
      }

    public async System.Threading.Tasks.Task<PrintSettings> GetExistingJobFromPelvebexControlAsync(int jobId)
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            return GetExistingJobFromPelvebexControl(jobId);
        });
    }

      public PrintSettings GetExistingJobFromPelvebexControl(int jobId)
      {
        var asyncResult = Begin_GetExistingJobFromPelvebexControl(null, null, jobId);
        return End_GetExistingJobFromPelvebexControl(asyncResult);
      }

      public IAsyncResult send_GetExistingJobFromPelvebexControl(AsyncCallback callback, object state, int jobId)
      {
        oprot_.WriteMessageBegin(new TMessage("GetExistingJobFromPelvebexControl", TMessageType.Call, seqid_));
        var args = new GetExistingJobFromPelvebexControl_args();
        // The jobId is passed through unchecked. Any validity check, such as for zero or negative
        // ids, happens on the server, which answers with a result or an exception.
        args.JobId = jobId;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// An id that gives no job either comes back as an Exception message or as a result without
      /// success. Both end in a TApplicationException here.
      /// </summary>
      public PrintSettings recv_GetExistingJobFromPelvebexControl()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetExistingJobFromPelvebexControl_result result = new GetExistingJobFromPelvebexControl_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetExistingJobFromPelvebexControl failed: unknown result");
      }

      /// <summary>
      /// Starts a call that sends one LaserSystem and gets a LaserSystem back through
      /// End_GetDriverModeReferenceLaserSystem.
      /// </summary>
      public IAsyncResult Begin_GetDriverModeReferenceLaserSystem(AsyncCallback callback, object state, LaserSystem printerLaserSystem)
      {
        return send_GetDriverModeReferenceLaserSystem(callback, state, printerLaserSystem);
      }

      public LaserSystem End_GetDriverModeReferenceLaserSystem(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetDriverModeReferenceLaserSystem();
      }

    public async System.Threading.Tasks.Task<LaserSystem> GetDriverModeReferenceLaserSystemAsync(LaserSystem printerLaserSystem)
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            return GetDriverModeReferenceLaserSystem( printerLaserSystem);
        });
    }

      public LaserSystem GetDriverModeReferenceLaserSystem(LaserSystem printerLaserSystem)
      {
        var asyncResult = Begin_GetDriverModeReferenceLaserSystem(null, null, printerLaserSystem);
        return End_GetDriverModeReferenceLaserSystem(asyncResult);
      }

      public IAsyncResult send_GetDriverModeReferenceLaserSystem(AsyncCallback callback, object state, LaserSystem printerLaserSystem)
      {
        oprot_.WriteMessageBegin(new TMessage("GetDriverModeReferenceLaserSystem", TMessageType.Call, seqid_));
        var args = new GetDriverModeReferenceLaserSystem_args();
        // The printer's LaserSystem is the only argument written to the call.
        args.PrinterLaserSystem = printerLaserSystem;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// Returns the LaserSystem read from the reply, or throws as the other recv_ methods do.
      /// </summary>
      public LaserSystem recv_GetDriverModeReferenceLaserSystem()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetDriverModeReferenceLaserSystem_result result = new GetDriverModeReferenceLaserSystem_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetDriverModeReferenceLaserSystem failed: unknown result");
      }

      /// <summary>
      /// Same shape as GetDriverModeReferenceLaserSystem, but it sends the job's current reference
      /// laser system under a different method name.
      /// </summary>
      public IAsyncResult Begin_GetSettingsModeReferenceLaserSystem(AsyncCallback callback, object state, LaserSystem jobCurrentReferenceLaserSystem)
      {
        return send_GetSettingsModeReferenceLaserSystem(callback, state, jobCurrentReferenceLaserSystem);
      }

      public LaserSystem End_GetSettingsModeReferenceLaserSystem(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetSettingsModeReferenceLaserSystem();
      }

    public async System.Threading.Tasks.Task<LaserSystem> GetSettingsModeReferenceLaserSystemAsync(LaserSystem jobCurrentReferenceLaserSystem)
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            return GetSettingsModeReferenceLaserSystem( jobCurrentReferenceLaserSystem);
        });
    }

      public LaserSystem GetSettingsModeReferenceLaserSystem(LaserSystem jobCurrentReferenceLaserSystem)
      {
        var asyncResult = Begin_GetSettingsModeReferenceLaserSystem(null, null, jobCurrentReferenceLaserSystem);
        return End_GetSettingsModeReferenceLaserSystem(asyncResult);
      }

      public IAsyncResult send_GetSettingsModeReferenceLaserSystem(AsyncCallback callback, object state, LaserSystem jobCurrentReferenceLaserSystem)
      {
        oprot_.WriteMessageBegin(new TMessage("GetSettingsModeReferenceLaserSystem", TMessageType.Call, seqid_));
        var args = new GetSettingsModeReferenceLaserSystem_args();
        // The whole LaserSystem value is serialized into the args struct.
        args.JobCurrentReferenceLaserSystem = jobCurrentReferenceLaserSystem;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// Reads the settings-mode reply. A missing success value becomes MissingResult, not a null
      /// return.
      /// </summary>
      public LaserSystem recv_GetSettingsModeReferenceLaserSystem()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetSettingsModeReferenceLaserSystem_result result = new GetSettingsModeReferenceLaserSystem_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetSettingsModeReferenceLaserSystem failed: unknown result");
      }

      /// <summary>
      /// Starts GetJobConstraints for a job. Its reply type is JobConstraints, not PrintSettings.
      /// </summary>
      public IAsyncResult Begin_GetJobConstraints(AsyncCallback callback, object state, PrintSettings job)
      {
        return send_GetJobConstraints(callback, state, job);
      }

      public JobConstraints End_GetJobConstraints(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetJobConstraints();
      }

    public async System.Threading.Tasks.Task<JobConstraints> GetJobConstraintsAsync(PrintSettings job)
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            return GetJobConstraints(job);
        });
    }

      public JobConstraints GetJobConstraints(PrintSettings job)
      {
        var asyncResult = Begin_GetJobConstraints(null, null, job);
        return End_GetJobConstraints(asyncResult);
      }

      public IAsyncResult send_GetJobConstraints(AsyncCallback callback, object state, PrintSettings job)
      {
        // Only the job is sent, so the returned constraints come from that job's data and whatever
        // the server holds.
        oprot_.WriteMessageBegin(new TMessage("GetJobConstraints", TMessageType.Call, seqid_));
        var args = new GetJobConstraints_args();
        args.Job = job;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// Deserializes JobConstraints from the reply's success field.
      /// </summary>
      public JobConstraints recv_GetJobConstraints()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetJobConstraints_result result = new GetJobConstraints_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetJobConstraints failed: unknown result");
      }

      /// <summary>
      /// Starts PrepareJobToRun, which sends a job and reads back a PrintSettings in
      /// End_PrepareJobToRun.
      /// </summary>
      public IAsyncResult Begin_PrepareJobToRun(AsyncCallback callback, object state, PrintSettings job)
      {
        return send_PrepareJobToRun(callback, state, job);
      }

      public PrintSettings End_PrepareJobToRun(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_PrepareJobToRun();
      }

    public async System.Threading.Tasks.Task<PrintSettings> PrepareJobToRunAsync(PrintSettings job)
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            return PrepareJobToRun(job);
        });
    }

      public PrintSettings PrepareJobToRun(PrintSettings job)
      {
        var asyncResult = Begin_PrepareJobToRun(null, null, job);
        return End_PrepareJobToRun(asyncResult);
      }

      public IAsyncResult send_PrepareJobToRun(AsyncCallback callback, object state, PrintSettings job)
      {
        // Built like the other single-job calls: header, args with Job, message end, then an
        // asynchronous flush.
        oprot_.WriteMessageBegin(new TMessage("PrepareJobToRun", TMessageType.Call, seqid_));
        var args = new PrepareJobToRun_args();
        args.Job = job;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// The returned job is whatever the server produced. The caller keeps its own unchanged copy.
      /// </summary>
      public PrintSettings recv_PrepareJobToRun()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        PrepareJobToRun_result result = new PrepareJobToRun_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "PrepareJobToRun failed: unknown result");
      }

      /// <summary>
      /// Starts GetJobProblems with a job and a flag. The reply is a list of strings.
      /// </summary>
      public IAsyncResult Begin_GetJobProblems(AsyncCallback callback, object state, PrintSettings job, bool onlyCheckAutoPensWithEnabledLasers)
      {
        return send_GetJobProblems(callback, state, job, onlyCheckAutoPensWithEnabledLasers);
      }

      public List<string> End_GetJobProblems(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetJobProblems();
      }

    public async System.Threading.Tasks.Task<List<string>> GetJobProblemsAsync(PrintSettings job, bool onlyCheckAutoPensWithEnabledLasers)
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            return GetJobProblems( job, onlyCheckAutoPensWithEnabledLasers);
        });
    }

      public List<string> GetJobProblems(PrintSettings job, bool onlyCheckAutoPensWithEnabledLasers)
      {
        var asyncResult = Begin_GetJobProblems(null, null, job, onlyCheckAutoPensWithEnabledLasers);
        return End_GetJobProblems(asyncResult);
      }

      public IAsyncResult send_GetJobProblems(AsyncCallback callback, object state, PrintSettings job, bool onlyCheckAutoPensWithEnabledLasers)
      {
        oprot_.WriteMessageBegin(new TMessage("GetJobProblems", TMessageType.Call, seqid_));
        var args = new GetJobProblems_args();
        args.Job = job;
        // The boolean is written as a separate field next to the job. Both take part in the call
        // regardless of their values.
        args.OnlyCheckAutoPensWithEnabledLasers = onlyCheckAutoPensWithEnabledLasers;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// Returns the list as deserialized. An empty list is a valid success and is returned, not
      /// thrown; only an unset success field throws.
      /// </summary>
      public List<string> recv_GetJobProblems()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetJobProblems_result result = new GetJobProblems_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetJobProblems failed: unknown result");
      }

      /// <summary>
      /// Starts UpdateRecipeBasedOnJob, a call with no return value. It still waits for a reply
      /// message from the server.
      /// </summary>
      public IAsyncResult Begin_UpdateRecipeBasedOnJob(AsyncCallback callback, object state, int recipeID, PrintSettings job)
      {
        return send_UpdateRecipeBasedOnJob(callback, state, recipeID, job);
      }

      /// <summary>
      /// Has no return value but still reads the reply, so server-side failures arrive here as
      /// exceptions.
      /// </summary>
      public void End_UpdateRecipeBasedOnJob(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        recv_UpdateRecipeBasedOnJob();
      }

    /// <summary>
    /// The task completes with no value once the blocking call returns, or it faults with the
    /// exception from recv_UpdateRecipeBasedOnJob.
    /// </summary>
    public async System.Threading.Tasks.Task UpdateRecipeBasedOnJobAsync(int recipeID, PrintSettings job)
    {
        await System.Threading.Tasks.Task.Run(() =>
        {
            UpdateRecipeBasedOnJob(recipeID, job);
        });
    }

      public void UpdateRecipeBasedOnJob(int recipeID, PrintSettings job)
      {
        var asyncResult = Begin_UpdateRecipeBasedOnJob(null, null, recipeID, job);
        End_UpdateRecipeBasedOnJob(asyncResult);
      }

      public IAsyncResult send_UpdateRecipeBasedOnJob(AsyncCallback callback, object state, int recipeID, PrintSettings job)
      {
        oprot_.WriteMessageBegin(new TMessage("UpdateRecipeBasedOnJob", TMessageType.Call, seqid_));
        var args = new UpdateRecipeBasedOnJob_args();
        args.RecipeID = recipeID;
        args.Job = job;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// For this void call the only failure path is an Exception-type message. There is no success
      /// field to check.
      /// </summary>
      public void recv_UpdateRecipeBasedOnJob()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        UpdateRecipeBasedOnJob_result result = new UpdateRecipeBasedOnJob_result();
        // The empty result struct is still read, which consumes the reply body and keeps iprot_ in
        // step for the next call.
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      /// <summary>
      /// Starts CreateRecipeBasedOnJob with a job and a name. The reply is an integer read by
      /// End_CreateRecipeBasedOnJob.
      /// </summary>
      public IAsyncResult Begin_CreateRecipeBasedOnJob(AsyncCallback callback, object state, PrintSettings job, string name)
      {
        return send_CreateRecipeBasedOnJob(callback, state, job, name);
      }

      public int End_CreateRecipeBasedOnJob(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_CreateRecipeBasedOnJob();
      }

    public async System.Threading.Tasks.Task<int> CreateRecipeBasedOnJobAsync(PrintSettings job, string name)
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            return CreateRecipeBasedOnJob( job, name);
        });
    }

      public int CreateRecipeBasedOnJob(PrintSettings job, string name)
      {
        var asyncResult = Begin_CreateRecipeBasedOnJob(null, null, job, name);
        return End_CreateRecipeBasedOnJob(asyncResult);
      }

      public IAsyncResult send_CreateRecipeBasedOnJob(AsyncCallback callback, object state, PrintSettings job, string name)
      {
        oprot_.WriteMessageBegin(new TMessage("CreateRecipeBasedOnJob", TMessageType.Call, seqid_));
        var args = new CreateRecipeBasedOnJob_args();
        args.Job = job;
        // The name string is sent as given, and a null name is passed on to the args struct
        // unchanged.
        args.Name = name;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// Returns the integer from success. Zero is a valid return here; an unset success field
      /// throws MissingResult instead.
      /// </summary>
      public int recv_CreateRecipeBasedOnJob()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        CreateRecipeBasedOnJob_result result = new CreateRecipeBasedOnJob_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "CreateRecipeBasedOnJob failed: unknown result");
      }

      /// <summary>
      /// Starts SaveJobToPelvebexControl, a void call that still needs End_SaveJobToPelvebexControl
      /// to read the server's reply.
      /// </summary>
      public IAsyncResult Begin_SaveJobToPelvebexControl(AsyncCallback callback, object state, PrintSettings job)
      {
        return send_SaveJobToPelvebexControl(callback, state, job);
      }

      /// <summary>
      /// Waits for the flush and then reads the reply. Until this runs, the reply stays unread on
      /// iprot_.
      /// </summary>
      public void End_SaveJobToPelvebexControl(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        recv_SaveJobToPelvebexControl();
      }

    public async System.Threading.Tasks.Task SaveJobToPelvebexControlAsync(PrintSettings job)
    {
        await System.Threading.Tasks.Task.Run(() =>
        {
            SaveJobToPelvebexControl(job);
        });
    }

      public void SaveJobToPelvebexControl(PrintSettings job)
      {
        var asyncResult = Begin_SaveJobToPelvebexControl(null, null, job);
        End_SaveJobToPelvebexControl(asyncResult);
      }

      public IAsyncResult send_SaveJobToPelvebexControl(AsyncCallback callback, object state, PrintSettings job)
      {
        oprot_.WriteMessageBegin(new TMessage("SaveJobToPelvebexControl", TMessageType.Call, seqid_));
        var args = new SaveJobToPelvebexControl_args();
        args.Job = job;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      /// <summary>
      /// Like recv_UpdateRecipeBasedOnJob: it throws on an Exception message, and otherwise reads
      /// and discards the empty result.
      /// </summary>
      public void recv_SaveJobToPelvebexControl()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SaveJobToPelvebexControl_result result = new SaveJobToPelvebexControl_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      /// <summary>
      /// Starts GetMasterList, which takes no arguments. The list is returned by End_GetMasterList.
      /// </summary>
      public IAsyncResult Begin_GetMasterList(AsyncCallback callback, object state)
      {
        return send_GetMasterList(callback, state);
      }

      /// <summary>
      /// Finishes the flush and then hands off to recv_GetMasterList, which reads the list reply
      /// from iprot_.
      /// </summary>
      public List<MasterListEntry> End_GetMasterList(IAsyncResult asyncResult)
      {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetMasterList();
      }

    public async System.Threading.Tasks.Task<List<MasterListEntry>> GetMasterListAsync()
    {
        return await System.Threading.Tasks.Task.Run(() =>
        {
            return GetMasterList();
        });
    }

      /// <summary>
      /// Blocking call that returns the master list once the full reply has been read.
      /// </summary>
      public List<MasterListEntry> GetMasterList()
      {
        var asyncResult = Begin_GetMasterList(null, null);
        return End_GetMasterList(asyncResult);
      }

      public IAsyncResult send_GetMasterList(AsyncCallback callback, object state)
      {
        // Written like send_MakeNewJob: a header with seqid_, then an empty args struct, then the
        // message end.
        oprot_.WriteMessageBegin(new TMessage("GetMasterList", TMessageType.Call, seqid_));
        var args = new GetMasterList_args();
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        // Returns the flush's IAsyncResult, which End_GetMasterList needs in order to complete the
        // flush before reading.
        return oprot_.Transport.BeginFlush(callback, state);
      }
    }

  }
}
