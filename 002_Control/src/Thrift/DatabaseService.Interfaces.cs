/*
 * Declares the database service's operations in three shapes nested in the partial DatabaseService
 * class: ISync with blocking calls, IAsync with Task-returning twins of the same operations, and
 * Iface, which inherits both and adds a Begin_/End_ pair for each one. The operations cover
 * building and checking print jobs, categories, materials and their defaults, recipes, power
 * tables, per-laser fiber, raster, mark and cut data, and stamps. No behavior is defined here;
 * what each call does is left to whatever implements these interfaces, and a type implementing
 * Iface must supply all three forms of every operation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PELVEBEX
{
    public partial class DatabaseService
    {
        /// <summary>
        /// Each method mirrors an ISync method of the same name plus an Async suffix, with
        /// identical parameters, wrapping the sync return type in Task or returning plain Task
        /// where the sync method is void; a change to one interface needs the matching change in
        /// the other and in Iface.
        /// </summary>
        public interface IAsync
        {
            /// <summary>
            /// Takes no arguments, so whatever a new job starts with comes from the implementation.
            /// </summary>
            Task<PrintSettings> MakeNewJobAsync();

            /// <summary>
            /// The job goes in and a PrintSettings comes back; the interface does not say whether
            /// the argument itself is altered, so callers should keep working with the returned
            /// object.
            /// </summary>
            Task<PrintSettings> ApplyRecipeToJobAsync(int recipeID, PrintSettings job);

            Task<PrintSettings> ApplyMaterialDefaultsToJobAsync(int materialID, PrintSettings job);

            /// <summary>
            /// Returns a PrintSettings like the apply calls, unlike the other Set calls in these
            /// interfaces, which all return nothing.
            /// </summary>
            Task<PrintSettings> SetMaterialIdAsync(int materialID, PrintSettings job);

            Task<PrintSettings> GetExistingJobFromPelvebexControlAsync(int jobId);

            /// <summary>
            /// Both reference-system calls take a LaserSystem and return one; they differ in which
            /// system the caller passes in, the printer's or the job's current reference.
            /// </summary>
            Task<LaserSystem> GetDriverModeReferenceLaserSystemAsync(LaserSystem printerLaserSystem);

            Task<LaserSystem> GetSettingsModeReferenceLaserSystemAsync(LaserSystem jobCurrentReferenceLaserSystem);

            Task<JobConstraints> GetJobConstraintsAsync(PrintSettings job);

            Task<PrintSettings> PrepareJobToRunAsync(PrintSettings job);

            /// <summary>
            /// Problems come back as a plain list of strings with no codes or severities attached,
            /// so callers get only text to show or count.
            /// </summary>
            Task<List<string>> GetJobProblemsAsync(PrintSettings job, bool onlyCheckAutoPensWithEnabledLasers);

            Task UpdateRecipeBasedOnJobAsync(int recipeID, PrintSettings job);

            /// <summary>
            /// Create calls for recipes, categories and materials return an int, while rename,
            /// visibility and delete calls name the record by an int and return nothing;
            /// UpdateCategory and UpdateMaterial instead take the whole object.
            /// </summary>
            Task<int> CreateRecipeBasedOnJobAsync(PrintSettings job, string name);

            Task SaveJobToPelvebexControlAsync(PrintSettings job);

            /// <summary>
            /// List calls return separate types, MasterListEntry, CategoryMeta and StampMeta, from
            /// the full Category, Material and Stamp objects fetched one ID at a time.
            /// </summary>
            Task<List<MasterListEntry>> GetMasterListAsync();

            Task<Category> GetCategoryAsync(int categoryID);

            Task<List<CategoryMeta>> GetCategoriesMetaAsync();

            Task<int> CreateCategoryAsync(Category category);

            Task UpdateCategoryAsync(Category category);

            Task DeleteCategoryAsync(int categoryID);

            Task RenameCategoryAsync(int categoryID, string name);

            Task SetCategoryVisibilityAsync(int categoryID, bool visible);

            /// <summary>
            /// Returns a full Material rather than an int, unlike CreateMaterial.
            /// </summary>
            Task<Material> CloneMaterialAsync(int materialID);

            Task<Material> GetMaterialAsync(int materialID);

            Task<int> GetDefaultRecipeIdAsync(int materialID);

            Task<string> GetMaterialNameAsync(int materialID);

            Task<int> CreateMaterialAsync(Material material);

            Task UpdateMaterialAsync(Material material);

            Task DeleteMaterialAsync(int materialID);

            Task RenameMaterialAsync(int materialID, string name);

            Task SetMaterialVisibilityAsync(int materialID, bool visible);

            /// <summary>
            /// Defaults are passed and returned as one MaterialDefaults object per material ID, not
            /// field by field.
            /// </summary>
            Task SetMaterialDefaultsAsync(int materialID, MaterialDefaults defaults);

            Task<MaterialDefaults> GetMaterialDefaultsAsync(int materialID);

            /// <summary>
            /// GetMaterialId and GetParentRecipeId both map a recipe ID to another int ID, one to
            /// its material and one to a parent recipe.
            /// </summary>
            Task<int> GetMaterialIdAsync(int recipeID);

            Task<int> GetParentRecipeIdAsync(int recipeID);

            Task SetRecipeVisibilityAsync(int recipeID, bool visible);

            Task DeleteRecipeAsync(int recipeID);

            Task RenameRecipeAsync(int recipeID, string name);

            /// <summary>
            /// The power table is a flat list of doubles; storing takes both a record ID and a
            /// material ID, but reading takes the record ID alone.
            /// </summary>
            Task StorePowerTableAsync(int recordID, int materialID, List<double> powerTable);

            Task<List<double>> GetPowerTableAsync(int recordID);

            /// <summary>
            /// Fiber data is keyed by material ID and a double wattage, whereas raster, mark and
            /// cut data are keyed by material ID and a Laser object.
            /// </summary>
            Task<FiberMaterialSettings> GetFiberDataForLaserAsync(int materialID, double wattage);

            Task SetFiberDataForLaserAsync(int materialID, double wattage, FiberMaterialSettings data);

            Task<RasterPoint> GetRasterDataForLaserAsync(int materialID, Laser laser);

            Task SetRasterDataForLaserAsync(int materialID, Laser laser, RasterPoint data);

            Task<MarkPoint> GetMarkDataForLaserAsync(int materialID, Laser laser);

            Task SetMarkDataForLaserAsync(int materialID, Laser laser, MarkPoint data);

            /// <summary>
            /// Cut data is the only per-laser kind held as a list: Get and Set move a whole
            /// List&lt;CutPoint&gt;, while AddCutDataForLaser passes a single CutPoint.
            /// </summary>
            Task<List<CutPoint>> GetCutDataForLaserAsync(int materialID, Laser laser);

            Task SetCutDataForLaserAsync(int materialID, Laser laser, List<CutPoint> data);

            Task AddCutDataForLaserAsync(int materialID, Laser laser, CutPoint data);

            /// <summary>
            /// Stamps are listed through StampMeta, fetched by record ID, and stored through
            /// StoreStamp, which takes no separate ID.
            /// </summary>
            Task<List<StampMeta>> GetStampsMetaAsync();

            Task<Stamp> GetStampAsync(int recordID);

            Task StoreStampAsync(Stamp stamp);

        }
        /// <summary>
        /// Blocking forms: each call returns its value directly, or nothing for void operations,
        /// and they list the same operations in the same order as IAsync.
        /// </summary>
        public interface ISync
        {
            PrintSettings MakeNewJob();

            PrintSettings ApplyRecipeToJob(int recipeID, PrintSettings job);

            PrintSettings ApplyMaterialDefaultsToJob(int materialID, PrintSettings job);

            PrintSettings SetMaterialId(int materialID, PrintSettings job);

            PrintSettings GetExistingJobFromPelvebexControl(int jobId);

            LaserSystem GetDriverModeReferenceLaserSystem(LaserSystem printerLaserSystem);

            LaserSystem GetSettingsModeReferenceLaserSystem(LaserSystem jobCurrentReferenceLaserSystem);

            JobConstraints GetJobConstraints(PrintSettings job);

            PrintSettings PrepareJobToRun(PrintSettings job);

            List<string> GetJobProblems(PrintSettings job, bool onlyCheckAutoPensWithEnabledLasers);

            void UpdateRecipeBasedOnJob(int recipeID, PrintSettings job);

            int CreateRecipeBasedOnJob(PrintSettings job, string name);

            void SaveJobToPelvebexControl(PrintSettings job);

            List<MasterListEntry> GetMasterList();

            Category GetCategory(int categoryID);

            List<CategoryMeta> GetCategoriesMeta();

            int CreateCategory(Category category);

            void UpdateCategory(Category category);

            void DeleteCategory(int categoryID);

            void RenameCategory(int categoryID, string name);

            void SetCategoryVisibility(int categoryID, bool visible);

            Material CloneMaterial(int materialID);

            Material GetMaterial(int materialID);

            int GetDefaultRecipeId(int materialID);

            string GetMaterialName(int materialID);

            int CreateMaterial(Material material);

            void UpdateMaterial(Material material);

            void DeleteMaterial(int materialID);

            void RenameMaterial(int materialID, string name);

            void SetMaterialVisibility(int materialID, bool visible);

            void SetMaterialDefaults(int materialID, MaterialDefaults defaults);

            MaterialDefaults GetMaterialDefaults(int materialID);

            int GetMaterialId(int recipeID);

            int GetParentRecipeId(int recipeID);

            void SetRecipeVisibility(int recipeID, bool visible);

            void DeleteRecipe(int recipeID);

            void RenameRecipe(int recipeID, string name);

            void StorePowerTable(int recordID, int materialID, List<double> powerTable);

            List<double> GetPowerTable(int recordID);

            FiberMaterialSettings GetFiberDataForLaser(int materialID, double wattage);

            void SetFiberDataForLaser(int materialID, double wattage, FiberMaterialSettings data);

            RasterPoint GetRasterDataForLaser(int materialID, Laser laser);

            void SetRasterDataForLaser(int materialID, Laser laser, RasterPoint data);

            MarkPoint GetMarkDataForLaser(int materialID, Laser laser);

            void SetMarkDataForLaser(int materialID, Laser laser, MarkPoint data);

            List<CutPoint> GetCutDataForLaser(int materialID, Laser laser);

            void SetCutDataForLaser(int materialID, Laser laser, List<CutPoint> data);

            void AddCutDataForLaser(int materialID, Laser laser, CutPoint data);

            List<StampMeta> GetStampsMeta();

            Stamp GetStamp(int recordID);

            void StoreStamp(Stamp stamp);

        }

        /// <summary>
        /// Inheriting both ISync and IAsync means an Iface implementation carries all three call
        /// styles; code that needs only one style can depend on ISync or IAsync alone.
        /// </summary>
        public interface Iface : ISync, IAsync
        {
            /// <summary>
            /// Begin_ methods put the AsyncCallback and state object first, before the operation's
            /// own arguments, unlike the common .NET layout that puts them last; keep this order
            /// when adding operations.
            /// </summary>
            IAsyncResult Begin_MakeNewJob(AsyncCallback callback, object state);

            /// <summary>
            /// Each End_ takes the IAsyncResult from its matching Begin_ and returns the same type
            /// the ISync method returns.
            /// </summary>
            PrintSettings End_MakeNewJob(IAsyncResult asyncResult);

            IAsyncResult Begin_ApplyRecipeToJob(AsyncCallback callback, object state, int recipeID, PrintSettings job);

            PrintSettings End_ApplyRecipeToJob(IAsyncResult asyncResult);

            IAsyncResult Begin_ApplyMaterialDefaultsToJob(AsyncCallback callback, object state, int materialID, PrintSettings job);

            PrintSettings End_ApplyMaterialDefaultsToJob(IAsyncResult asyncResult);

            IAsyncResult Begin_SetMaterialId(AsyncCallback callback, object state, int materialID, PrintSettings job);

            PrintSettings End_SetMaterialId(IAsyncResult asyncResult);

            IAsyncResult Begin_GetExistingJobFromPelvebexControl(AsyncCallback callback, object state, int jobId);

            PrintSettings End_GetExistingJobFromPelvebexControl(IAsyncResult asyncResult);

            IAsyncResult Begin_GetDriverModeReferenceLaserSystem(AsyncCallback callback, object state, LaserSystem printerLaserSystem);

            LaserSystem End_GetDriverModeReferenceLaserSystem(IAsyncResult asyncResult);

            IAsyncResult Begin_GetSettingsModeReferenceLaserSystem(AsyncCallback callback, object state, LaserSystem jobCurrentReferenceLaserSystem);

            LaserSystem End_GetSettingsModeReferenceLaserSystem(IAsyncResult asyncResult);

            IAsyncResult Begin_GetJobConstraints(AsyncCallback callback, object state, PrintSettings job);

            JobConstraints End_GetJobConstraints(IAsyncResult asyncResult);

            IAsyncResult Begin_PrepareJobToRun(AsyncCallback callback, object state, PrintSettings job);

            PrintSettings End_PrepareJobToRun(IAsyncResult asyncResult);

            IAsyncResult Begin_GetJobProblems(AsyncCallback callback, object state, PrintSettings job, bool onlyCheckAutoPensWithEnabledLasers);

            List<string> End_GetJobProblems(IAsyncResult asyncResult);

            IAsyncResult Begin_UpdateRecipeBasedOnJob(AsyncCallback callback, object state, int recipeID, PrintSettings job);

            /// <summary>
            /// For void operations End_ returns nothing as well; under the usual Begin/End pattern
            /// it is still called to finish the operation, and that is where a failure surfaces.
            /// </summary>
            void End_UpdateRecipeBasedOnJob(IAsyncResult asyncResult);

            IAsyncResult Begin_CreateRecipeBasedOnJob(AsyncCallback callback, object state, PrintSettings job, string name);

            int End_CreateRecipeBasedOnJob(IAsyncResult asyncResult);

            IAsyncResult Begin_SaveJobToPelvebexControl(AsyncCallback callback, object state, PrintSettings job);

            void End_SaveJobToPelvebexControl(IAsyncResult asyncResult);

            IAsyncResult Begin_GetMasterList(AsyncCallback callback, object state);

            List<MasterListEntry> End_GetMasterList(IAsyncResult asyncResult);

            IAsyncResult Begin_GetCategory(AsyncCallback callback, object state, int categoryID);

            Category End_GetCategory(IAsyncResult asyncResult);

            IAsyncResult Begin_GetCategoriesMeta(AsyncCallback callback, object state);

            List<CategoryMeta> End_GetCategoriesMeta(IAsyncResult asyncResult);

            IAsyncResult Begin_CreateCategory(AsyncCallback callback, object state, Category category);

            int End_CreateCategory(IAsyncResult asyncResult);

            IAsyncResult Begin_UpdateCategory(AsyncCallback callback, object state, Category category);

            void End_UpdateCategory(IAsyncResult asyncResult);

            IAsyncResult Begin_DeleteCategory(AsyncCallback callback, object state, int categoryID);

            void End_DeleteCategory(IAsyncResult asyncResult);

            IAsyncResult Begin_RenameCategory(AsyncCallback callback, object state, int categoryID, string name);

            void End_RenameCategory(IAsyncResult asyncResult);

            IAsyncResult Begin_SetCategoryVisibility(AsyncCallback callback, object state, int categoryID, bool visible);

            void End_SetCategoryVisibility(IAsyncResult asyncResult);

            IAsyncResult Begin_CloneMaterial(AsyncCallback callback, object state, int materialID);

            Material End_CloneMaterial(IAsyncResult asyncResult);

            IAsyncResult Begin_GetMaterial(AsyncCallback callback, object state, int materialID);

            Material End_GetMaterial(IAsyncResult asyncResult);

            IAsyncResult Begin_GetDefaultRecipeId(AsyncCallback callback, object state, int materialID);

            int End_GetDefaultRecipeId(IAsyncResult asyncResult);

            IAsyncResult Begin_GetMaterialName(AsyncCallback callback, object state, int materialID);

            string End_GetMaterialName(IAsyncResult asyncResult);

            IAsyncResult Begin_CreateMaterial(AsyncCallback callback, object state, Material material);

            int End_CreateMaterial(IAsyncResult asyncResult);

            IAsyncResult Begin_UpdateMaterial(AsyncCallback callback, object state, Material material);

            void End_UpdateMaterial(IAsyncResult asyncResult);

            IAsyncResult Begin_DeleteMaterial(AsyncCallback callback, object state, int materialID);

            void End_DeleteMaterial(IAsyncResult asyncResult);

            IAsyncResult Begin_RenameMaterial(AsyncCallback callback, object state, int materialID, string name);

            void End_RenameMaterial(IAsyncResult asyncResult);

            IAsyncResult Begin_SetMaterialVisibility(AsyncCallback callback, object state, int materialID, bool visible);

            void End_SetMaterialVisibility(IAsyncResult asyncResult);

            IAsyncResult Begin_SetMaterialDefaults(AsyncCallback callback, object state, int materialID, MaterialDefaults defaults);

            void End_SetMaterialDefaults(IAsyncResult asyncResult);

            IAsyncResult Begin_GetMaterialDefaults(AsyncCallback callback, object state, int materialID);

            MaterialDefaults End_GetMaterialDefaults(IAsyncResult asyncResult);

            IAsyncResult Begin_GetMaterialId(AsyncCallback callback, object state, int recipeID);

            int End_GetMaterialId(IAsyncResult asyncResult);

            IAsyncResult Begin_GetParentRecipeId(AsyncCallback callback, object state, int recipeID);

            int End_GetParentRecipeId(IAsyncResult asyncResult);

            IAsyncResult Begin_SetRecipeVisibility(AsyncCallback callback, object state, int recipeID, bool visible);

            void End_SetRecipeVisibility(IAsyncResult asyncResult);

            IAsyncResult Begin_DeleteRecipe(AsyncCallback callback, object state, int recipeID);

            void End_DeleteRecipe(IAsyncResult asyncResult);

            IAsyncResult Begin_RenameRecipe(AsyncCallback callback, object state, int recipeID, string name);

            void End_RenameRecipe(IAsyncResult asyncResult);

            /// <summary>
            /// After callback and state, arguments follow the sync method's order, here recordID,
            /// materialID, then the list.
            /// </summary>
            IAsyncResult Begin_StorePowerTable(AsyncCallback callback, object state, int recordID, int materialID, List<double> powerTable);

            void End_StorePowerTable(IAsyncResult asyncResult);

            IAsyncResult Begin_GetPowerTable(AsyncCallback callback, object state, int recordID);

            List<double> End_GetPowerTable(IAsyncResult asyncResult);

            IAsyncResult Begin_GetFiberDataForLaser(AsyncCallback callback, object state, int materialID, double wattage);

            FiberMaterialSettings End_GetFiberDataForLaser(IAsyncResult asyncResult);

            IAsyncResult Begin_SetFiberDataForLaser(AsyncCallback callback, object state, int materialID, double wattage, FiberMaterialSettings data);

            void End_SetFiberDataForLaser(IAsyncResult asyncResult);

            IAsyncResult Begin_GetRasterDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser);

            RasterPoint End_GetRasterDataForLaser(IAsyncResult asyncResult);

            IAsyncResult Begin_SetRasterDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser, RasterPoint data);

            void End_SetRasterDataForLaser(IAsyncResult asyncResult);

            IAsyncResult Begin_GetMarkDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser);

            MarkPoint End_GetMarkDataForLaser(IAsyncResult asyncResult);

            IAsyncResult Begin_SetMarkDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser, MarkPoint data);

            void End_SetMarkDataForLaser(IAsyncResult asyncResult);

            IAsyncResult Begin_GetCutDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser);

            List<CutPoint> End_GetCutDataForLaser(IAsyncResult asyncResult);

            IAsyncResult Begin_SetCutDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser, List<CutPoint> data);

            void End_SetCutDataForLaser(IAsyncResult asyncResult);

            IAsyncResult Begin_AddCutDataForLaser(AsyncCallback callback, object state, int materialID, Laser laser, CutPoint data);

            void End_AddCutDataForLaser(IAsyncResult asyncResult);

            IAsyncResult Begin_GetStampsMeta(AsyncCallback callback, object state);

            List<StampMeta> End_GetStampsMeta(IAsyncResult asyncResult);

            IAsyncResult Begin_GetStamp(AsyncCallback callback, object state, int recordID);

            Stamp End_GetStamp(IAsyncResult asyncResult);

            IAsyncResult Begin_StoreStamp(AsyncCallback callback, object state, Stamp stamp);

            /// <summary>
            /// StoreStamp ends the list in the same order as ISync and IAsync, so the three
            /// interfaces can be checked against each other side by side.
            /// </summary>
            void End_StoreStamp(IAsyncResult asyncResult);

        }
    }
}
