/*
 * Picks one reachable address per URL type and writes it into Const. CheckUrlCanReach walks every
 * URL_TYPE value in order, running RealCheckUrlCanReach as a nested coroutine so each type
 * finishes before the next one starts. When all types are done it raises
 * UrlReplaceModel.m_url_replace_over. The candidate lists, time-out and path tails come from
 * UrlReplaceModel, so its LoadDataFromJson must have filled them first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------------------链接替换的帮助类，检测服务器地址的可用性（用Unity的WWW加载一个地址）
public class UrlReplaceHelper : MonoBehaviour
{
    private IEnumerator CheckUrlCanReach()
    {
        foreach (URL_TYPE url_type in System.Enum.GetValues(typeof(URL_TYPE)))
        {
            yield return StartCoroutine(RealCheckUrlCanReach(url_type));
        }
        // This is set only after every type is processed, so code polling this flag knows Const
        // holds the results.
        UrlReplaceModel.m_url_replace_over = true;

        yield break;
    }

    private IEnumerator RealCheckUrlCanReach(URL_TYPE url_type)
    {
        // The key is the enum name. LoadDataFromJson adds an entry for every URL_TYPE, possibly an
        // empty list.
        List<string> url_list = UrlReplaceModel.m_url_list_dic[url_type.ToString()];
        string can_reach_url;
        if (url_list.Count > 0)
        {
            // The first entry is the fallback and is never probed; probing starts at index 1.
            can_reach_url = url_list[0];
        }
        else
        {
            can_reach_url = string.Empty;
            // With no candidates, nothing in Const changes for this type.
            yield break;
        }
        for (int i = 1, imax = url_list.Count; i < imax; i++)
        {
            string url = url_list[i];

            WWW www = new WWW(url);

            float cur_time = Time.realtimeSinceStartup;
            while (www.isDone == false)
            {
                if (string.IsNullOrEmpty(www.error) == false)
                {
                    break;
                }

                // A request still pending after m_time_out seconds (0.2 by default) counts as
                // reachable: it is taken, and the outer loop ends by setting i to imax.
                if (Time.realtimeSinceStartup - cur_time >= UrlReplaceModel.m_time_out)
                {
                    can_reach_url = url;
                    i = imax;
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
            // This is reached when the request finished without error, or after a time-out. A
            // failed request falls through to the next candidate, and if all fail the first entry
            // stays.
            if (string.IsNullOrEmpty(www.error) == true)
            {
                can_reach_url = url;
                break;
            }
        }

        switch (url_type)
        {
            case URL_TYPE.server_url:
                // The server base is joined with each tail read by GetUrlTailFromJson; a tail
                // stays empty when the JSON lacks it.
                Const.s_server_url = can_reach_url + UrlReplaceModel.m_result_svr_tail;
                Const.m_rank_url = can_reach_url + UrlReplaceModel.m_result_rank_tail;
                Const.s_chat_url = can_reach_url + UrlReplaceModel.m_result_chat_tail;
                Const.s_iap_url = can_reach_url + UrlReplaceModel.m_result_iap_tail;
                Debug.LogError("-------server_url has set :" + can_reach_url + "--------");
                break;
            case URL_TYPE.static_url:
                Const.s_static_url = can_reach_url;
                Debug.LogError("-------static_url has set :" + can_reach_url + "--------");
                break;
            case URL_TYPE.account_url:
                Const.s_account_url = can_reach_url;
                Debug.LogError("-------account_url has set :" + can_reach_url + "--------");
                break;
            case URL_TYPE.socket_url:
                // The whole candidate list is kept as well as the chosen entry.
                Const.s_socket_url_list = url_list;
                Const.s_socket_url = can_reach_url;
                Debug.LogError("-------socket_url has set :" + can_reach_url + "--------");
                break;
            case URL_TYPE.init_url:
                // This expects host:port. For "host:8080" the host is "host" and the port is 8080,
                // and if the port text does not parse, TryParse leaves s_init_port at 0.
                Const.s_init_host = can_reach_url.Split(':')[0];
                int.TryParse(can_reach_url.Split(':')[1], out Const.s_init_port);
                Debug.LogError("-------init_url has set :" + can_reach_url + "--------");
                break;
        }

        yield break;
    }
}
