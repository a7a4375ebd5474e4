/*
 * Tests the utility helpers by computing each expected value independently and comparing it with
 * the helper's output. The areas covered are HMAC signing, AES segment decryption from a file,
 * signed URL building, JSON round-tripping and SQLite helper operations. Each test builds its own
 * input, and each SQLite test creates a new helper and calls CreateDB before running any
 * statement.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Utilities.AesHelper;
using Utilities.JsonTools;
using Utilities.SqlLiteHelper;
using Xunit;

namespace SyneRix.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void HmacSignIsLowerHexOfSaltedKey()
        {
            // The HMAC key is the caller's key with a fixed suffix appended, so the helper is
            // expected to add that suffix before hashing.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("k" + "<HMAC_SALT>")))
            {
                // The expected signature is the hash bytes as hex, with dashes removed and letters
                // lowercased.
                var expected = BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes("421000akx9"))).Replace("-", "").ToLowerInvariant();
                Assert.Equal(expected, AesHelper.HmacSHA256("421000akx9", "k"));
            }
        }

        [Fact]
        public void SegmentIsDecryptedIntoTempFolder()
        {
            var key = "00112233445566778899aabbccddeeff";
            var plain = Encoding.ASCII.GetBytes("RIFF segment bytes");
            // These are the same sixteen bytes the hex key string spells, so DecryptSegment must
            // parse that string into this key. ECB with PKCS7 padding needs no IV.
            var aes = new RijndaelManaged { Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7, Key = new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xaa, 0xbb, 0xcc, 0xdd, 0xee, 0xff } };
            var cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
            var source = Path.Combine(Path.GetTempPath(), "segment-" + Guid.NewGuid().ToString("N") + ".wav");
            File.WriteAllBytes(source, cipher);

            var decrypted = AesHelper.DecryptSegment(source, key);

            // Only the file names are compared, so the decrypted file keeps the source name while
            // its folder may differ.
            Assert.Equal(Path.GetFileName(source), Path.GetFileName(decrypted));
            Assert.Equal(plain, File.ReadAllBytes(decrypted));
        }

        [Fact]
        public void AuthenticatedUrlCarriesTimeAndSignatureBeforePath()
        {
            var url = AesHelper.AuthEncrypt("http://cdn.example/seg/a.flac?x=1", "key");
            // The leading slash makes parts[0] empty, so parts[1] is the first path segment, the
            // time value AuthEncrypt inserts.
            var parts = new Uri(url).AbsolutePath.Split('/');
            string md5;
            using (var hash = MD5.Create())
            {
                // The signed text is the key, then the time, then the original path and query. The
                // hex stays uppercase here, unlike in the HMAC test.
                md5 = BitConverter.ToString(hash.ComputeHash(Encoding.Default.GetBytes("key" + parts[1] + "/seg/a.flac?x=1"))).Replace("-", "");
            }
            Assert.Equal("http://cdn.example/" + parts[1] + "/" + md5 + "/seg/a.flac?x=1", url);
        }

        public class Sample
        {
            public string name { get; set; }
            public List<int> ids { get; set; }
        }

        [Fact]
        public void JsonRoundTripsAndBadInputGivesNull()
        {
            var json = new Sample { name = "a\"b", ids = new List<int> { 1, 2 } }.ObjectToJson();
            var back = json.JsonToObject<Sample>();
            Assert.Equal("a\"b", back.name);
            Assert.Equal(new[] { 1, 2 }, back.ids);
            // Malformed JSON yields null rather than throwing.
            Assert.Null("{not json".JsonToObject<Sample>());
        }

        [Fact]
        public void SqliteCreatesInsertsWithParametersAndQueries()
        {
            var helper = new SQLiteHelper();
            helper.CreateDB();
            Assert.False(helper.TableExits("Sample"));
            helper.ExecuteNonQuery("CREATE TABLE Sample (id INTEGER, name TEXT)");
            helper.ExecuteNonQuery("INSERT INTO Sample (id, name) VALUES (@id, @name)", new SQLiteParameter("@id", 7), new SQLiteParameter("@name", "it's"));

            var table = helper.ExecuteQuery("SELECT name FROM Sample WHERE id = @id", new SQLiteParameter("@id", 7));

            Assert.True(helper.TableExits("Sample"));
            Assert.Equal("it's", table.Rows[0]["name"]);
        }

        [Fact]
        public void SqliteBatchWithAFailingStatementSavesNothingAndSaysSo()
        {
            var helper = new SQLiteHelper();
            helper.CreateDB();
            helper.ExecuteNonQuery("CREATE TABLE Batch (id INTEGER PRIMARY KEY)");
            var insert = new KeyValuePair<string, SQLiteParameter[]>("INSERT INTO Batch (id) VALUES (1)", null);

            // The two identical inserts collide on the primary key, so the second fails and the
            // batch returns false.
            Assert.False(helper.ExecuteNonQueryBatch(new List<KeyValuePair<string, SQLiteParameter[]>> { insert, insert }));
            // No rows remain, so even the first insert of the failed batch was not kept.
            Assert.Equal(0, helper.ExecuteQuery("SELECT * FROM Batch").Rows.Count);
            // The same insert alone succeeds, so the failed batch left the helper usable.
            Assert.True(helper.ExecuteNonQueryBatch(new List<KeyValuePair<string, SQLiteParameter[]>> { insert }));
        }
    }
}
