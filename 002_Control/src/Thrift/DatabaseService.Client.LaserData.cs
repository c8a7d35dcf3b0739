using System;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

namespace PELVEBEX
{
  public partial class DatabaseService {
    public partial class Client : IDisposable, Iface, ISync, IAsync {

      public void recv_SetMaterialDefaults() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SetMaterialDefaults_result result = new SetMaterialDefaults_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      public IAsyncResult Begin_GetMaterialDefaults(AsyncCallback callback, object state, int materialID) {
        return send_GetMaterialDefaults(callback, state, materialID);
      }

      public MaterialDefaults End_GetMaterialDefaults(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetMaterialDefaults();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task<MaterialDefaults> GetMaterialDefaultsAsync(int materialID) {
        return await System.Threading.Tasks.Task.Run(() => GetMaterialDefaults(materialID));
      }
      #endif

      public MaterialDefaults GetMaterialDefaults(int materialID)
      {
        IAsyncResult asyncResult = Begin_GetMaterialDefaults(null, null, materialID);
        return End_GetMaterialDefaults(asyncResult);
      }

      public IAsyncResult send_GetMaterialDefaults(AsyncCallback callback, object state, int materialID) {
        oprot_.WriteMessageBegin(new TMessage("GetMaterialDefaults", TMessageType.Call, seqid_));
        GetMaterialDefaults_args args = new GetMaterialDefaults_args();
        args.MaterialID = materialID;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public MaterialDefaults recv_GetMaterialDefaults() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetMaterialDefaults_result result = new GetMaterialDefaults_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetMaterialDefaults failed: unknown result");
      }

      public IAsyncResult Begin_GetMaterialId(AsyncCallback callback, object state, int recipeID) {
        return send_GetMaterialId(callback, state, recipeID);
      }

      public Int32 End_GetMaterialId(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetMaterialId();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task<Int32> GetMaterialIdAsync(int recipeID) {
        return await System.Threading.Tasks.Task.Run(() => GetMaterialId(recipeID));
      }
      #endif

      public Int32 GetMaterialId(int recipeID)
      {
        IAsyncResult asyncResult = Begin_GetMaterialId(null, null, recipeID);
        return End_GetMaterialId(asyncResult);
      }

      public IAsyncResult send_GetMaterialId(AsyncCallback callback, object state, int recipeID) {
        oprot_.WriteMessageBegin(new TMessage("GetMaterialId", TMessageType.Call, seqid_));
        GetMaterialId_args args = new GetMaterialId_args();
        args.RecipeID = recipeID;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public Int32 recv_GetMaterialId() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetMaterialId_result result = new GetMaterialId_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetMaterialId failed: unknown result");
      }

      public IAsyncResult Begin_GetParentRecipeId(AsyncCallback callback, object state, int recipeID) {
        return send_GetParentRecipeId(callback, state, recipeID);
      }

      public Int32 End_GetParentRecipeId(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetParentRecipeId();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task<Int32> GetParentRecipeIdAsync(int recipeID) {
        return await System.Threading.Tasks.Task.Run(() => GetParentRecipeId(recipeID));
      }
      #endif

      public Int32 GetParentRecipeId(int recipeID)
      {
        IAsyncResult asyncResult = Begin_GetParentRecipeId(null, null, recipeID);
        return End_GetParentRecipeId(asyncResult);
      }

      public IAsyncResult send_GetParentRecipeId(AsyncCallback callback, object state, int recipeID) {
        oprot_.WriteMessageBegin(new TMessage("GetParentRecipeId", TMessageType.Call, seqid_));
        GetParentRecipeId_args args = new GetParentRecipeId_args();
        args.RecipeID = recipeID;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public Int32 recv_GetParentRecipeId() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetParentRecipeId_result result = new GetParentRecipeId_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetParentRecipeId failed: unknown result");
      }

      public IAsyncResult Begin_SetRecipeVisibility(AsyncCallback callback, object state, int recipeID, bool visible) {
        return send_SetRecipeVisibility(callback, state, recipeID, visible);
      }

      public void End_SetRecipeVisibility(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        recv_SetRecipeVisibility();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task SetRecipeVisibilityAsync(int recipeID, bool visible) {
        await System.Threading.Tasks.Task.Run(() => SetRecipeVisibility(recipeID, visible));
      }
      #endif

      public void SetRecipeVisibility(int recipeID, bool visible)
      {
        IAsyncResult asyncResult = Begin_SetRecipeVisibility(null, null, recipeID, visible);
        End_SetRecipeVisibility(asyncResult);
      }

      public IAsyncResult send_SetRecipeVisibility(AsyncCallback callback, object state, int recipeID, bool visible) {
        oprot_.WriteMessageBegin(new TMessage("SetRecipeVisibility", TMessageType.Call, seqid_));
        SetRecipeVisibility_args args = new SetRecipeVisibility_args();
        args.RecipeID = recipeID;
        args.Visible = visible;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public void recv_SetRecipeVisibility() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SetRecipeVisibility_result result = new SetRecipeVisibility_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      public IAsyncResult Begin_DeleteRecipe(AsyncCallback callback, object state, int recipeID) {
        return send_DeleteRecipe(callback, state, recipeID);
      }

      public void End_DeleteRecipe(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        recv_DeleteRecipe();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task DeleteRecipeAsync(int recipeID) {
        await System.Threading.Tasks.Task.Run(() => DeleteRecipe(recipeID));
      }
      #endif

      public void DeleteRecipe(int recipeID)
      {
        IAsyncResult asyncResult = Begin_DeleteRecipe(null, null, recipeID);
        End_DeleteRecipe(asyncResult);
      }

      public IAsyncResult send_DeleteRecipe(AsyncCallback callback, object state, int recipeID) {
        oprot_.WriteMessageBegin(new TMessage("DeleteRecipe", TMessageType.Call, seqid_));
        DeleteRecipe_args args = new DeleteRecipe_args();
        args.RecipeID = recipeID;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public void recv_DeleteRecipe() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        DeleteRecipe_result result = new DeleteRecipe_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      public IAsyncResult Begin_RenameRecipe(AsyncCallback callback, object state, int recipeID, string name) {
        return send_RenameRecipe(callback, state, recipeID, name);
      }

      public void End_RenameRecipe(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        recv_RenameRecipe();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task RenameRecipeAsync(int recipeID, string name) {
        await System.Threading.Tasks.Task.Run(() => RenameRecipe(recipeID, name));
      }
      #endif

      public void RenameRecipe(int recipeID, string name)
      {
        IAsyncResult asyncResult = Begin_RenameRecipe(null, null, recipeID, name);
        End_RenameRecipe(asyncResult);
      }

      public IAsyncResult send_RenameRecipe(AsyncCallback callback, object state, int recipeID, string name) {
        oprot_.WriteMessageBegin(new TMessage("RenameRecipe", TMessageType.Call, seqid_));
        RenameRecipe_args args = new RenameRecipe_args();
        args.RecipeID = recipeID;
        args.Name = name;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public void recv_RenameRecipe() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        RenameRecipe_result result = new RenameRecipe_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      public IAsyncResult Begin_StorePowerTable(AsyncCallback callback, object state, int recordID, int materialID, System.Collections.Generic.List<double> powerTable) {
        return send_StorePowerTable(callback, state, recordID, materialID, powerTable);
      }

      public void End_StorePowerTable(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        recv_StorePowerTable();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task StorePowerTableAsync(int recordID, int materialID, System.Collections.Generic.List<double> powerTable) {
        await System.Threading.Tasks.Task.Run(() => StorePowerTable(recordID, materialID, powerTable));
      }
      #endif

      public void StorePowerTable(int recordID, int materialID, System.Collections.Generic.List<double> powerTable)
      {
        IAsyncResult asyncResult = Begin_StorePowerTable(null, null, recordID, materialID, powerTable);
        End_StorePowerTable(asyncResult);
      }

      public IAsyncResult send_StorePowerTable(AsyncCallback callback, object state, int recordID, int materialID, System.Collections.Generic.List<double> powerTable) {
        oprot_.WriteMessageBegin(new TMessage("StorePowerTable", TMessageType.Call, seqid_));
        StorePowerTable_args args = new StorePowerTable_args();
        args.RecordID = recordID;
        args.MaterialID = materialID;
        args.PowerTable = powerTable;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public void recv_StorePowerTable() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        StorePowerTable_result result = new StorePowerTable_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      public IAsyncResult Begin_GetPowerTable(AsyncCallback callback, object state, int recordID) {
        return send_GetPowerTable(callback, state, recordID);
      }

      public System.Collections.Generic.List<double> End_GetPowerTable(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetPowerTable();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task<System.Collections.Generic.List<double>> GetPowerTableAsync(int recordID) {
        return await System.Threading.Tasks.Task.Run(() => GetPowerTable(recordID));
      }
      #endif

      public System.Collections.Generic.List<double> GetPowerTable(int recordID)
      {
        IAsyncResult asyncResult = Begin_GetPowerTable(null, null, recordID);
        return End_GetPowerTable(asyncResult);
      }

      public IAsyncResult send_GetPowerTable(AsyncCallback callback, object state, int recordID) {
        oprot_.WriteMessageBegin(new TMessage("GetPowerTable", TMessageType.Call, seqid_));
        GetPowerTable_args args = new GetPowerTable_args();
        args.RecordID = recordID;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public System.Collections.Generic.List<double> recv_GetPowerTable() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetPowerTable_result result = new GetPowerTable_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetPowerTable failed: unknown result");
      }

      public IAsyncResult Begin_GetFiberDataForLaser(AsyncCallback callback, object state, int materialID, double wattage) {
        return send_GetFiberDataForLaser(callback, state, materialID, wattage);
      }

      public FiberMaterialSettings End_GetFiberDataForLaser(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetFiberDataForLaser();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task<FiberMaterialSettings> GetFiberDataForLaserAsync(int materialID, double wattage) {
        return await System.Threading.Tasks.Task.Run(() => GetFiberDataForLaser(materialID, wattage));
      }
      #endif

      public FiberMaterialSettings GetFiberDataForLaser(int materialID, double wattage)
      {
        IAsyncResult asyncResult = Begin_GetFiberDataForLaser(null, null, materialID, wattage);
        return End_GetFiberDataForLaser(asyncResult);
      }

      public IAsyncResult send_GetFiberDataForLaser(AsyncCallback callback, object state, int materialID, double wattage) {
        oprot_.WriteMessageBegin(new TMessage("GetFiberDataForLaser", TMessageType.Call, seqid_));
        GetFiberDataForLaser_args args = new GetFiberDataForLaser_args();
        args.MaterialID = materialID;
        args.Wattage = wattage;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public FiberMaterialSettings recv_GetFiberDataForLaser() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetFiberDataForLaser_result result = new GetFiberDataForLaser_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetFiberDataForLaser failed: unknown result");
      }

      public IAsyncResult Begin_SetFiberDataForLaser(AsyncCallback callback, object state, int materialID, double wattage, FiberMaterialSettings data) {
        return send_SetFiberDataForLaser(callback, state, materialID, wattage, data);
      }

      public void End_SetFiberDataForLaser(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        recv_SetFiberDataForLaser();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task SetFiberDataForLaserAsync(int materialID, double wattage, FiberMaterialSettings data) {
        await System.Threading.Tasks.Task.Run(() => SetFiberDataForLaser(materialID, wattage, data));
      }
      #endif

      public void SetFiberDataForLaser(int materialID, double wattage, FiberMaterialSettings data)
      {
        IAsyncResult asyncResult = Begin_SetFiberDataForLaser(null, null, materialID, wattage, data);
        End_SetFiberDataForLaser(asyncResult);
      }

      public IAsyncResult send_SetFiberDataForLaser(AsyncCallback callback, object state, int materialID, double wattage, FiberMaterialSettings data) {
        oprot_.WriteMessageBegin(new TMessage("SetFiberDataForLaser", TMessageType.Call, seqid_));
        SetFiberDataForLaser_args args = new SetFiberDataForLaser_args();
        args.MaterialID = materialID;
        args.Wattage = wattage;
        args.Data = data;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public void recv_SetFiberDataForLaser() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SetFiberDataForLaser_result result = new SetFiberDataForLaser_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      public IAsyncResult Begin_GetRasterDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser) {
        return send_GetRasterDataForLaser(callback, state, materialID, laser);
      }

      public RasterPoint End_GetRasterDataForLaser(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetRasterDataForLaser();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task<RasterPoint> GetRasterDataForLaserAsync(int materialID, Laser laser) {
        return await System.Threading.Tasks.Task.Run(() => GetRasterDataForLaser(materialID, laser));
      }
      #endif

      public RasterPoint GetRasterDataForLaser(int materialID, Laser laser)
      {
        IAsyncResult asyncResult = Begin_GetRasterDataForLaser(null, null, materialID, laser);
        return End_GetRasterDataForLaser(asyncResult);
      }

      public IAsyncResult send_GetRasterDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser) {
        oprot_.WriteMessageBegin(new TMessage("GetRasterDataForLaser", TMessageType.Call, seqid_));
        GetRasterDataForLaser_args args = new GetRasterDataForLaser_args();
        args.MaterialID = materialID;
        args.Laser = laser;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public RasterPoint recv_GetRasterDataForLaser() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetRasterDataForLaser_result result = new GetRasterDataForLaser_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetRasterDataForLaser failed: unknown result");
      }

      public IAsyncResult Begin_SetRasterDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser, RasterPoint data) {
        return send_SetRasterDataForLaser(callback, state, materialID, laser, data);
      }

      public void End_SetRasterDataForLaser(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        recv_SetRasterDataForLaser();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task SetRasterDataForLaserAsync(int materialID, Laser laser, RasterPoint data) {
        await System.Threading.Tasks.Task.Run(() => SetRasterDataForLaser(materialID, laser, data));
      }
      #endif

      public void SetRasterDataForLaser(int materialID, Laser laser, RasterPoint data)
      {
        IAsyncResult asyncResult = Begin_SetRasterDataForLaser(null, null, materialID, laser, data);
        End_SetRasterDataForLaser(asyncResult);
      }

      public IAsyncResult send_SetRasterDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser, RasterPoint data) {
        oprot_.WriteMessageBegin(new TMessage("SetRasterDataForLaser", TMessageType.Call, seqid_));
        SetRasterDataForLaser_args args = new SetRasterDataForLaser_args();
        args.MaterialID = materialID;
        args.Laser = laser;
        args.Data = data;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public void recv_SetRasterDataForLaser() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SetRasterDataForLaser_result result = new SetRasterDataForLaser_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      public IAsyncResult Begin_GetMarkDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser) {
        return send_GetMarkDataForLaser(callback, state, materialID, laser);
      }

      public MarkPoint End_GetMarkDataForLaser(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetMarkDataForLaser();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task<MarkPoint> GetMarkDataForLaserAsync(int materialID, Laser laser) {
        return await System.Threading.Tasks.Task.Run(() => GetMarkDataForLaser(materialID, laser));
      }
      #endif

      public MarkPoint GetMarkDataForLaser(int materialID, Laser laser)
      {
        IAsyncResult asyncResult = Begin_GetMarkDataForLaser(null, null, materialID, laser);
        return End_GetMarkDataForLaser(asyncResult);
      }

      public IAsyncResult send_GetMarkDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser) {
        oprot_.WriteMessageBegin(new TMessage("GetMarkDataForLaser", TMessageType.Call, seqid_));
        GetMarkDataForLaser_args args = new GetMarkDataForLaser_args();
        args.MaterialID = materialID;
        args.Laser = laser;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public MarkPoint recv_GetMarkDataForLaser() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetMarkDataForLaser_result result = new GetMarkDataForLaser_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetMarkDataForLaser failed: unknown result");
      }

      public IAsyncResult Begin_SetMarkDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser, MarkPoint data) {
        return send_SetMarkDataForLaser(callback, state, materialID, laser, data);
      }

      public void End_SetMarkDataForLaser(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        recv_SetMarkDataForLaser();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task SetMarkDataForLaserAsync(int materialID, Laser laser, MarkPoint data) {
        await System.Threading.Tasks.Task.Run(() => SetMarkDataForLaser(materialID, laser, data));
      }
      #endif

      public void SetMarkDataForLaser(int materialID, Laser laser, MarkPoint data)
      {
        IAsyncResult asyncResult = Begin_SetMarkDataForLaser(null, null, materialID, laser, data);
        End_SetMarkDataForLaser(asyncResult);
      }

      public IAsyncResult send_SetMarkDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser, MarkPoint data) {
        oprot_.WriteMessageBegin(new TMessage("SetMarkDataForLaser", TMessageType.Call, seqid_));
        SetMarkDataForLaser_args args = new SetMarkDataForLaser_args();
        args.MaterialID = materialID;
        args.Laser = laser;
        args.Data = data;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public void recv_SetMarkDataForLaser() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SetMarkDataForLaser_result result = new SetMarkDataForLaser_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        return;
      }

      public IAsyncResult Begin_GetCutDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser) {
        return send_GetCutDataForLaser(callback, state, materialID, laser);
      }

      public System.Collections.Generic.List<CutPoint> End_GetCutDataForLaser(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        return recv_GetCutDataForLaser();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task<System.Collections.Generic.List<CutPoint>> GetCutDataForLaserAsync(int materialID, Laser laser) {
        return await System.Threading.Tasks.Task.Run(() => GetCutDataForLaser(materialID, laser));
      }
      #endif

      public System.Collections.Generic.List<CutPoint> GetCutDataForLaser(int materialID, Laser laser)
      {
        IAsyncResult asyncResult = Begin_GetCutDataForLaser(null, null, materialID, laser);
        return End_GetCutDataForLaser(asyncResult);
      }

      public IAsyncResult send_GetCutDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser) {
        oprot_.WriteMessageBegin(new TMessage("GetCutDataForLaser", TMessageType.Call, seqid_));
        GetCutDataForLaser_args args = new GetCutDataForLaser_args();
        args.MaterialID = materialID;
        args.Laser = laser;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        return oprot_.Transport.BeginFlush(callback, state);
      }

      public System.Collections.Generic.List<CutPoint> recv_GetCutDataForLaser() {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetCutDataForLaser_result result = new GetCutDataForLaser_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetCutDataForLaser failed: unknown result");
      }

      public IAsyncResult Begin_SetCutDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser, System.Collections.Generic.List<CutPoint> data) {
        return send_SetCutDataForLaser(callback, state, materialID, laser, data);
      }

      public void End_SetCutDataForLaser(IAsyncResult asyncResult) {
        oprot_.Transport.EndFlush(asyncResult);
        recv_SetCutDataForLaser();
      }

      #if !SILVERLIGHT
      public async System.Threading.Tasks.Task SetCutDataForLaserAsync(int materialID, Laser laser, System.Collections.Generic.List<CutPoint> data) {
        await System.Threading.Tasks.Task.Run(() => SetCutDataForLaser(materialID, laser, data));
      }
      #endif
    }
  }
}
