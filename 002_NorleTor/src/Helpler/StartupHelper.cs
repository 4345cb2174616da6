/*
 * Loads a scenario's data on a background thread and builds the main page model from it. Three XML
 * documents are read in order through ResourceHelper, using the entry's file attribute and base
 * URI: the scenario body, the hint list and the resource list. Each resource is then sent by its
 * type into the image dictionary or the audio player. Progress is reported after each stage and
 * after every resource, and any exception reaches the caller of the returned task.
 */
using NorleTor.Helper;
using NorleTor.Models;
using NorleTor.Resources.Languages;
using NorleTor.ViewModels;
using EscapeGameFrameWork2.Hint;
using EscapeGameFrameWork2.Resource;
using EscapeGameFrameWork2.Scenario;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace NorleTor.Helpler
{
    /// <summary>
    /// スタートアップヘルパです。
    /// </summary>
    public class StartupHelper
    {
        /// <summary>
        /// スタートアップタスクを生成する。
        /// </summary>
        public static async Task<MainPageModel?> CreateStartupTask(StartupProgressPageModel entryToStart, IProgress<StartupPrepareProgress>? progressReporter)
        {
            try
            {
                // Three weights, one per loading stage in order (scenario, hints, resources),
                // passed unchanged with every progress report.
                List<double> termPercentList = new List<double> { 0.2, 0.2, 0.6 };

                //出力対象シナリオデータモデルオブジェクト
                ScenarioDataModel scenarioData = new ScenarioDataModel();

                MainPageModel? ret = null;

                // Task.Run moves the file reads and XML parsing off the calling thread; ret is
                // assigned inside and read only after the await completes.
                await Task.Run(() =>
                {
                    //ゲームシナリオを取得する
                    var uri = ResourceHelper.CombineUri(entryToStart.ScenarioResourceFileAttribute, entryToStart.ScenarioResourceBaseUri, AppResources.GameScenarioFilename);

                    // The same file attribute decides both how the URI is combined and how the
                    // stream is opened, so the two must agree.
                    using (var stream = ResourceHelper.GetStream(entryToStart.ScenarioResourceFileAttribute, uri))
                    using (var reader = new StreamReader(stream))
                    {
                        //XmlSerializerオブジェクトを作成
                        XmlSerializer serializer = new XmlSerializer(typeof(GameScenario));
                        //逆シリアル化して代入
                        scenarioData.ScenarioBody = (GameScenario)serializer.Deserialize(reader)!;
                    }

                    // The reporter is optional; with null, loading proceeds silently.
                    if (progressReporter != null)
                    {
                        //1.シナリオファイルの取得完了
                        progressReporter.Report(new StartupPrepareProgress(termPercentList, 1, 0, 0));
                    }

                    //ゲームヘルプを取得する
                    uri = ResourceHelper.CombineUri(entryToStart.ScenarioResourceFileAttribute, entryToStart.ScenarioResourceBaseUri, AppResources.GameHintMessageFilename);

                    using (var stream = ResourceHelper.GetStream(entryToStart.ScenarioResourceFileAttribute, uri))
                    using (var reader = new StreamReader(stream))
                    {
                        //XmlSerializerオブジェクトを作成
                        XmlSerializer serializer = new XmlSerializer(typeof(List<GameHintParam>));
                        //逆シリアル化して代入
                        scenarioData.HintDataList = (List<GameHintParam>)serializer.Deserialize(reader)!;
                    }

                    if (progressReporter != null)
                    {
                        //2.ヘルプテキストファイルの取得完了
                        progressReporter.Report(new StartupPrepareProgress(termPercentList, 2, 0, 0));
                    }

                    //画像と音声リソースを保持するリストを準備する
                    scenarioData.ImageResourceList = new Dictionary<string, GameResourceParam>();
                    // The player is obtained through GetInstance and initialized before any BGM or
                    // SE resource is prepared on it.
                    scenarioData.AudioResource = GameAudioPlayer.GetInstance();
                    scenarioData.AudioResource.Initialize();

                    //ゲームリソース定義を取得する
                    uri = ResourceHelper.CombineUri(entryToStart.ScenarioResourceFileAttribute, entryToStart.ScenarioResourceBaseUri, Constants.GAMERESOURCE_FILENAME);

                    using (var stream = ResourceHelper.GetStream(entryToStart.ScenarioResourceFileAttribute, uri))
                    {
                        List<GameResourceParam> resourceList;

                        using (var reader = new StreamReader(stream))
                        {
                            //XmlSerializerオブジェクトを作成
                            XmlSerializer serializer = new XmlSerializer(typeof(List<GameResourceParam>));
                            //逆シリアル化して代入
                            resourceList = (List<GameResourceParam>)serializer.Deserialize(reader)!;
                        }

                        //リソース種別ごとに、初期化
                        for (int i = 0; i < resourceList.Count; i++)
                        {
                            // Resolves Unknown attributes before preparation: sound effects held
                            // in memory are read from the read-only ZIP, and every other type
                            // follows the scenario's attribute.
                            if (resourceList[i].FileAttribute == GameResourceFileAttribute.Unknown)
                            {
                                //種別不明なものは、リソース種別またはシナリオの属性に応じて確定する
                                if (resourceList[i].Type == GameResourceType.SeOnMemory)
                                {
                                    resourceList[i].FileAttribute = GameResourceFileAttribute.ReadOnlyZip;
                                }
                                else
                                {
                                    resourceList[i].FileAttribute = entryToStart.ScenarioResourceFileAttribute;
                                }
                            }

                            // Resource types other than these three are skipped and never
                            // registered.
                            switch (resourceList[i].Type)
                            {
                                // Dictionary.Add throws if two image resources share a Name, and
                                // the exception aborts startup.
                                case GameResourceType.StaticImage:
                                    //画像の場合は、用意
                                    scenarioData.ImageResourceList.Add(resourceList[i].Name, resourceList[i]);
                                    break;
                                case GameResourceType.BgmStream:
                                    //音声リソースを用意
                                    scenarioData.AudioResource.PrepareBgmResource(entryToStart.ScenarioResourceBaseUri, resourceList[i]);
                                    break;
                                case GameResourceType.SeOnMemory:
                                    //音声リソースを用意
                                    scenarioData.AudioResource.PrepareSeResource(entryToStart.ScenarioResourceBaseUri, resourceList[i]);
                                    break;
                            }

                            // The report is sent after every resource with the stage argument
                            // fixed at 2; for example, the 3rd of 10 resources reports (2, 3, 10).
                            if (progressReporter != null)
                            {
                                //3.リソースを取得完了
                                progressReporter.Report(new StartupPrepareProgress(termPercentList, 2, i + 1, resourceList.Count));
                            }
                        }
                    }

                    //データ準備が揃ったので、シナリオデータビューモデルを生成する
                    ret = App.CreateMainPageModel(entryToStart.ScenarioNo, scenarioData);

                });

                // Holds the model assigned at the end of the background work.
                return ret;
            }
            catch (Exception e)
            {
                // Rethrows so the caller of the returned task observes the failure.
                throw e;
            }
        }
    }
}
