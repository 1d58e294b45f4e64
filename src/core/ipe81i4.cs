/*
 * Represents one MIME attachment part, holding a description, a content id and a target directory
 * alongside the data, file name and content type kept by the ipe81c0 base. File names set through
 * d go to both f and n. e() resolves the file on disk and moves it into the set directory when
 * there is one.
 */
using System;
using System.IO;
using nsoftware.core.j2cs;
namespace nsoftware.core
{
    internal class ipe81i4 : ipe81c0
    {
        private string description = "";
        private string contentId = "";
        private string directory = "";
        public ipe81i4(bool flag, ipe81fi owner) : base(flag, owner)
        {
        }
        /// <summary>
        /// The shorter constructors pass ipe81fq.jw as the data and empty strings for the omitted
        /// fields.
        /// </summary>
        public ipe81i4() : this(ipe81fq.jw, "", "", "", "")
        {
        }
        public ipe81i4(String fileName) : this(ipe81fq.jw, fileName, "", "", "")
        {
        }
        public ipe81i4(String fileName, String id) : this(ipe81fq.jw, fileName, id, "", "")
        {
        }
        public ipe81i4(String fileName, String id, String descriptionValue) : this(ipe81fq.jw, fileName, id, descriptionValue, "")
        {
        }
        public ipe81i4(String fileName, String id, String descriptionValue, String contentType) : this(ipe81fq.jw, fileName, id, descriptionValue, contentType)
        {
        }
        /// <summary>
        /// Besides the given fields, base.a(2) and m("attachment") are applied to every part built
        /// by this constructor or the ones chaining to it.
        /// </summary>
        public ipe81i4(byte[] data, String fileName, String id, String descriptionValue, String contentType)
        {
            a(data);
            d(fileName);
            c(contentType);
            e(descriptionValue);
            b(id);
            base.a(2);
            m("attachment");
            d(fileName);
        }
        public void a(byte[] data)
        {
            b(data);
        }
        public void a(byte[] data, int offset, int count)
        {
            b(data, offset, count);
        }
        public byte[] d()
        {
            return t();
        }
        public void e(String value)
        {
            description = value;
        }
        public string c()
        {
            return description;
        }
        public void d(String value)
        {
            f(value);
            n(value);
        }
        /// <summary>
        /// When pd is false, the path from r() becomes ov if ov is empty. With a directory set, the
        /// file at that path is handed to ipe81p.a with a target in that directory, named by
        /// ipe81p.k of ov, and ov becomes the target's path. The returned name always comes from
        /// x().
        /// </summary>
        public string e()
        {
            if (pd == false)
            {
                String tempPath = r();
                if (ov.Length == 0)
                {
                    ov = tempPath;
                }
                if (directory.Length > 0)
                {
                    ipe81p source = new ipe81p(tempPath);
                    ipe81p target = new ipe81p(Path.Combine(directory, new ipe81p(ov).k()));
                    source.a(target);
                    ov = target.i();
                }
            }
            return x();
        }
        public void b(String value)
        {
            contentId = value;
        }
        public string b()
        {
            return contentId;
        }
        public void c(String value)
        {
            p(value);
        }
        public string a()
        {
            return j();
        }
        /// <summary>
        /// Only e() reads this directory; an empty value leaves files where r() puts them.
        /// </summary>
        public void a(String value)
        {
            directory = value;
        }
        /// <summary>
        /// A separate attachment with a copy of the content, file name, id, description, MIME type
        /// and directory.
        /// </summary>
        public object Clone()
        {
            ipe81i4 copy = new ipe81i4(ipe81bl.h(d()), x(), contentId, description, a());
            copy.a(directory);
            return copy;
        }
    }
}
