/*
 * Downloads an RSS feed and turns its item elements into FeedItem objects. LoadItems only starts
 * the request. ResponseCallback runs when the request completes and walks the XML once with a
 * forward-only reader, filling one FeedItem per item element. It stops once NumberOfItems items
 * are collected and raises ItemsReceived with the list, on whatever thread completed the request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

namespace PersonalFinance
{
    public class RSSClient
    {
        public delegate void ItemsReceivedDelegate(RSSClient client, IList<FeedItem> items);

        public RSSClient(string siteUrl, int numberOfItems)
        {
            SiteURL = siteUrl;
            NumberOfItems = numberOfItems;
        }

        public int NumberOfItems { get; set; }

        public string SiteURL { get; set; }

        public event ItemsReceivedDelegate ItemsReceived;

        public void LoadItems()
        {
            var request = (HttpWebRequest)WebRequest.Create(SiteURL);
            request.BeginGetResponse(ResponseCallback, request);
        }

        public void ResponseCallback(IAsyncResult result)
        {
            var request = (HttpWebRequest)result.AsyncState;
            var items = new List<FeedItem>(50);

            // A failed download or an unreadable feed still hands on the items read so far, so the
            // page stops waiting.
            try
            {
                using (WebResponse response = request.EndGetResponse(result))
                using (Stream data = response.GetResponseStream())
                using (XmlReader reader = XmlReader.Create(data))
                {
                    FeedItem current = null;

                    // ReadElementContentAsString already moves the reader past the element it
                    // read, onto the next node; skip makes the loop inspect that node instead of
                    // calling Read and passing over it, such as an item end tag right after a
                    // field.
                    bool skip = false;
                    while (!reader.EOF)
                    {
                        if (skip)
                        {
                            skip = false;
                        }
                        else
                        {
                            if (!reader.Read())
                                break;
                        }

                        string name = reader.Name;
                        XmlNodeType nodeType = reader.NodeType;

                        // An item start tag begins a new FeedItem and its end tag stores it; child
                        // elements met while current is null, such as the channel's own title, are
                        // ignored.
                        if (name == "item")
                        {
                            if (nodeType == XmlNodeType.Element)
                                current = new FeedItem();
                            else if (nodeType == XmlNodeType.EndElement)
                            {
                                if (current != null)
                                    items.Add(current);
                                current = null;
                            }
                        }
                        else if (nodeType == XmlNodeType.Element && current != null)
                        {
                            reader.MoveToContent();
                            string value = string.Empty;

                            // media:content is left unread, so its value stays empty and the loop
                            // reads on normally.
                            if (name != "media:content")
                            {
                                value = reader.ReadElementContentAsString();
                                skip = true;
                            }

                            if (name == "title")
                                current.Title = value;
                            else if (name == "description")
                            {
                                // Markup is stripped by removing each shortest run from '<' to
                                // '>', so "<p>Rates <b>up</b></p>" becomes "Rates up".
                                current.Description = Regex.Replace(value, @"<(.|\n)*?>", string.Empty);
                            }
                            else if (name == "link")
                                current.Link = value;
                            else if (name == "pubDate")
                            {
                                // An empty pubDate leaves PublishDate unset on the new item.
                                if (!string.IsNullOrEmpty(value))
                                {
                                    current.PublishDate = value;
                                }
                            }
                            else if (name == "category")
                                current.Categories.Add(value);

                            // Checked only on an item's child elements: with NumberOfItems 10, the
                            // loop stops at the first field of the eleventh item, which is
                            // dropped.
                            if (items.Count >= NumberOfItems)
                                break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            if (ItemsReceived != null)
                ItemsReceived(this, items);
        }
    }
}
