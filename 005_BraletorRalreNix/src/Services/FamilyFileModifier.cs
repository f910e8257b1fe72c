using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Revit.Extensions;
using Braletor.Galrovio.Revit.Interfaces;
using Braletor.RalreNix.Entities;
using Braletor.RalreNix.EventHandlers;
using Braletor.RalreNix.Interfaces;
using Braletor.RalreNix.Schemas;
using Braletor.Goujianwu.Tools.IoC;
using Braletor.Goujianwu.Tools.Logger;
using LogBroadcaster = Braletor.Goujianwu.Tools.Logger.LogBroadcaster;
using Braletor.Goujianwu.Tools.Threading;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Braletor.RalreNix.Services
{
    internal class FamilyFileModifier : LogObject, IFamilyFileModifier
    {
        private FamilyFileModifier()
        {
            return;
        }

        ~FamilyFileModifier()
        {
            try
            {
                this.FamilyDocument?.Close(false);
            }
            catch (Exception ex)
            {
                this.Error(ex);
            }
        }

        public Document FamilyDocument { get; set; } = null;

        private IExternalEventService ExternalEventService
        {
            get
            {
                return this.Container.GetService<IExternalEventService>();
            }
        }

        private IFamilyTaskService FamilyTaskService
        {
            get
            {
                return this.Container.GetService<IFamilyTaskService>();
            }
        }

        public static IFamilyFileModifier Create(string familyFileFullName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(familyFileFullName))
                {
                    return null;
                }
                if (!File.Exists(familyFileFullName))
                {
                    return null;
                }
                Autodesk.Revit.ApplicationServices.Application application = SimpleContainer.Container.GetService<UIApplication>()?.Application;
                if (application == null)
                {
                    throw new Exception("fail to get application");
                }
                Document familyDocument = application.OpenRevitDocument(familyFileFullName);
                if (familyDocument == null)
                {
                    throw new Exception("fail to open document");
                }
                if (!familyDocument.IsFamilyDocument)
                {
                    throw new Exception("not a family document");
                }
                return new FamilyFileModifier()
                {
                    FamilyDocument = familyDocument
                };
            }
            catch(Exception ex)
            {
                LogBroadcaster.Broadcaster.Error(ex);
                return null;
            }
        }

        public void Finish()
        {
            this.FamilyDocument?.Close(true);
            this.FamilyDocument = null;
            GC.SuppressFinalize(this);
            return;
        }

        public async Task<bool> RecordUserAsParameter(string userId, string userName)
        {
            try
            {
                FamilyManager familyManager = this.FamilyDocument?.FamilyManager;
                if (familyManager == null)
                {
                    return false;
                }
                FamilyParameter existingParam = familyManager.get_Parameter("使用者");
                if (existingParam != null)
                {
                    if (!(await this.DeleteParameter(existingParam)))
                    {
                        return false;
                    }
                }
                FamilyParameter param = await this.CreateSharedParameter("使用者");
                if (param == null)
                {
                    return false;
                }
                return await this.SetParameterValue(param, userName);
            }
            catch(Exception ex)
            {
                this.Error(ex);
                return false;
            }
        }

        async Task<FamilyParameter> CreateSharedParameter(string paramName)
        {
            string tempDir = string.Empty;
            string sharedParameterFilePath = string.Empty;
            string originalSharedParametersFilename = null;
            try
            {
                //1.构建共享参数文件
                //1.1校验参数名
                if (string.IsNullOrWhiteSpace(paramName))
                {
                    throw new Exception("paramName is null or white space");
                }
                //1.2创建参数文件
                tempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                if (!Directory.Exists(tempDir))
                {
                    Directory.CreateDirectory(tempDir);
                }
                sharedParameterFilePath = Path.Combine(tempDir, "sharedParameter.txt");
                if (File.Exists(sharedParameterFilePath))
                {
                    File.Delete(sharedParameterFilePath);
                }
                //1.3向参数文件写入共享参数信息
                using (StreamWriter streamWriter = new StreamWriter(sharedParameterFilePath, true, Encoding.Unicode))
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder
                        .AppendLine("# This is a Revit shared parameter file.")
                        .AppendLine("# Do not edit manually.")
                        .AppendLine("*META\tVERSION\tMINVERSION")
                        .AppendLine("META\t2\t1")
                        .AppendLine("*GROUP\tID\tNAME")
                        .AppendLine("GROUP\t1\tMyGroup")
                        .AppendLine("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE")
                        .AppendLine(string.Join("\t", "PARAM", Guid.NewGuid().ToString(), paramName, "TEXT", string.Empty, "1", "1", string.Empty, "0"));
                    streamWriter.Write(stringBuilder.ToString());
                }
                //2.加载共享参数文件
                originalSharedParametersFilename = this.FamilyDocument.Application.SharedParametersFilename ?? string.Empty;
                this.FamilyDocument.Application.SharedParametersFilename = sharedParameterFilePath;
                DefinitionFile sharedParameterFile = FamilyDocument.Application.OpenSharedParameterFile();
                if (sharedParameterFile == null)
                {
                    throw new Exception("fail to get definition file");
                }
                //3.设置共享参数的分组
                DefinitionGroup sharedParametersGroup = sharedParameterFile.Groups["MyGroup"];
                if (sharedParametersGroup == null)
                {
                    throw new Exception("fail to get the shared parameters group 'MyGroup'");
                }
                //4.设置共享参数
                ExternalDefinition externalDefinition = sharedParametersGroup.Definitions[paramName] as ExternalDefinition;
                if (externalDefinition == null)
                {
                    throw new Exception("fail to get external definition '"+paramName+"'");
                }
                FamilyManager familyManager = this.FamilyDocument.FamilyManager;
                if (familyManager == null)
                {
                    throw new Exception("family manger is null");
                }
                //5.修改族文档
                this.FamilyTaskService.ClearTasks<ModifyRevitDocumentTask>();
                ModifyRevitDocumentTask task = new ModifyRevitDocumentTask
                {
                    TargetDocument = this.FamilyDocument
                };
                this.FamilyTaskService.AddTask(task);
                FamilyParameter familyParameter = await TaskCreator.Run<FamilyParameter>(tcs =>
                {
                    this.ExternalEventService.Raise<ModifyRevitDocumentEventHandler, Action<Document>>(document =>
                    {
                        FamilyParameter resultParameter = null;
                        using (Transaction transaction=new Transaction(document,"add param"))
                        {
                            try
                            {
                                transaction.Start();
                                resultParameter = familyManager.AddParameter(externalDefinition, BuiltInParameterGroup.PG_IDENTITY_DATA, false);
                                transaction.Commit();
                            }
                            catch(Exception ex)
                            {
                                this.Error(ex);
                                transaction.RollBack();
                            }
                        }
                        tcs.TrySetResult(resultParameter);
                    });
                });
                if (familyParameter == null)
                {
                    throw new Exception("fail to add parameter");
                }
                return familyParameter;
            }
            catch(Exception ex)
            {
                this.Error(ex);
                return null;
            }
            finally
            {
                if (originalSharedParametersFilename != null)
                {
                    this.FamilyDocument.Application.SharedParametersFilename = originalSharedParametersFilename;
                }
                //删除共享参数文件
                if (File.Exists(sharedParameterFilePath))
                {
                    File.Delete(sharedParameterFilePath);
                }
                //删除临时文件夹
                if (Directory.Exists(tempDir))
                {
                    Directory.Delete(tempDir);
                }
            }
        }

        async Task<Boolean> DeleteParameter(FamilyParameter familyParameter)
        {
            try
            {
                this.FamilyTaskService.ClearTasks<ModifyRevitDocumentTask>();
                ModifyRevitDocumentTask task = new ModifyRevitDocumentTask
                {
                    TargetDocument = this.FamilyDocument
                };
                this.FamilyTaskService.AddTask(task);
                return await TaskCreator.Run<Boolean>(tcs =>
                {
                    this.ExternalEventService.Raise<ModifyRevitDocumentEventHandler, Action<Document>>(document =>
                    {
                        using (Transaction transaction = new Transaction(document, "delete parameter"))
                        {
                            try
                            {
                                transaction.Start();
                                document.FamilyManager.RemoveParameter(familyParameter);
                                transaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                transaction.RollBack();
                                this.Error(ex);
                                tcs.TrySetResult(false);
                                return;
                            }
                        }
                        tcs.TrySetResult(true);
                    });
                });
            }
            catch (Exception ex)
            {
                this.Error(ex);
                return false;
            }
        }

        async Task<Boolean> SetParameterValue(FamilyParameter parameter, String paramValue)
        {
            try
            {
                if (parameter == null)
                {
                    throw new Exception("family parameter is null");
                }
                FamilyManager familyManager = this.FamilyDocument.FamilyManager;
                if (familyManager == null)
                {
                    throw new Exception("family manager is null");
                }
                this.FamilyTaskService.ClearTasks<ModifyRevitDocumentTask>();
                ModifyRevitDocumentTask task = new ModifyRevitDocumentTask
                {
                    TargetDocument = this.FamilyDocument
                };
                this.FamilyTaskService.AddTask(task);
                return await TaskCreator.Run<Boolean>(tcs =>
                {
                    this.ExternalEventService.Raise<ModifyRevitDocumentEventHandler, Action<Document>>(document =>
                    {
                        if (familyManager.Types == null || familyManager.Types.Size <= 0)
                        {
                            this.Info("family types is empty");
                            using (Transaction transaction = new Transaction(document, "set param value"))
                            {
                                try
                                {
                                    transaction.Start();
                                    string defaultFamilyTypeName = !string.IsNullOrWhiteSpace(document.PathName) ? Path.GetFileNameWithoutExtension(document.PathName) : !string.IsNullOrWhiteSpace(document.Title) ? Path.GetFileNameWithoutExtension(document.Title) : "默认";
                                    familyManager.CurrentType = familyManager.NewType(defaultFamilyTypeName);
                                    familyManager.Set(parameter, paramValue);
                                    transaction.Commit();
                                }
                                catch(Exception ex)
                                {
                                    transaction.RollBack();
                                    this.Error(ex);
                                    tcs.TrySetResult(false);
                                    return;
                                }
                            }
                            tcs.TrySetResult(true);
                            return;
                        }
                        else
                        {
                            FamilyType familyType = familyManager.CurrentType;
                            FamilyTypeSetIterator familyTypeSetIterator = familyManager.Types.ForwardIterator();
                            familyTypeSetIterator.Reset();
                            while (familyTypeSetIterator.MoveNext())
                            {
                                using (Transaction transaction = new Transaction(document, "set param value"))
                                {
                                    try
                                    {
                                        transaction.Start();
                                        familyManager.CurrentType = familyTypeSetIterator.Current as FamilyType;
                                        familyManager.Set(parameter, paramValue);
                                        transaction.Commit();
                                    }
                                    catch (Exception ex)
                                    {
                                        transaction.RollBack();
                                        this.Error($"fail to set value of param value under family type {(familyTypeSetIterator.Current as FamilyType)?.Name}. {ex}");
                                        tcs.TrySetResult(false);
                                        return;
                                    }
                                }
                            }
                            using (Transaction transaction = new Transaction(document, "restore current family type"))
                            {
                                try
                                {
                                    transaction.Start();
                                    familyManager.CurrentType = familyType;
                                    transaction.Commit();
                                }
                                catch (Exception ex)
                                {
                                    transaction.RollBack();
                                    this.Error($"fail to restore current family type. {ex}");
                                    tcs.TrySetResult(false);
                                    return;
                                }
                            }
                            tcs.TrySetResult(true);
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                this.Error(ex);
                return false;
            }
        }

        public async Task<Boolean> RecordUserAsSchema(string userId, string userName)
        {
            try
            {
                //1.文件扩展属性
                FamilyTrackInfo trackInfo = new FamilyTrackInfo(userId)
                {
                    UserName = userName
                };
                string trackInfoText = trackInfo.ToString();
                //2.写入数据
                this.FamilyTaskService.ClearTasks<ModifyRevitDocumentTask>();
                ModifyRevitDocumentTask task = new ModifyRevitDocumentTask
                {
                    TargetDocument = this.FamilyDocument
                };
                this.FamilyTaskService.AddTask(task);
                return await TaskCreator.Run<Boolean>(tcs =>
                {
                    this.ExternalEventService.Raise<ModifyRevitDocumentEventHandler, Action<Document>>(document =>
                    {
                        bool result;
                        using (Transaction transaction = new Transaction(document, "write TrackFamilyEntity"))
                        {
                            try
                            {
                                transaction.Start();
                                result = document.OwnerFamily?.WriteData<TrackFamilyEntity, string>
                                        (
                                            TrackFamilyEntity.FamilyTrackInfoFieldName,
                                            trackInfoText,
                                            false
                                        ) == true;
                                transaction.Commit();
                            }
                            catch (Exception ex)
                            {
                                transaction.RollBack();
                                this.Error(ex);
                                tcs.TrySetResult(false);
                                return;
                            }
                        }
                        tcs.TrySetResult(result);
                    });
                });
            }
            catch(Exception ex)
            {
                this.Error(ex);
                return false;
            }
        }
    }
}
