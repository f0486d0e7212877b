#!/usr/bin/env python3
"""Stand-in for the launcher's two web servers, the update page and the translation data,
served on 127.0.0.1 as plain static files. Every file is made here at start, in a temporary
folder, and none is committed:
  /viethoa                  the update page, in the form AutoUpdater reads, offering --offer-version
                            (an empty version gives a page without one)
  /update.zip               the update that page links to
  /data/distribute_*        the translation data that DownloadManager fetches: word maps over its
                            size checks, hotfix maps as MsgPack strings of a short Lua text
  /data/zhuitext            base64 of AES-256-CBC/PKCS7 with the key and IV written in ExtraLuaFeature
Usage: server.py --port 8731 --offer-version 1.0.0
"""
import argparse
import functools
import http.server
import os
import subprocess
import tempfile
import zipfile

AES_KEY = b"REPLACE_WITH_32_BYTE_AES_KEY____"  # as written in ExtraLuaFeature.ZhUIText
AES_IV = b"0000000000000000"

WORD_MAPS = {
    "translate_words_map_vi": 15000100,
    "translate_words_map_vi_diff": 1500100,
    "translate_words_map_zh_cn": 15000100,
}


def msgpack_str(text):
    data = text.encode("utf-8")
    n = len(data)
    if n <= 31:
        head = bytes([0xA0 | n])
    elif n <= 0xFF:
        head = bytes([0xD9, n])
    elif n <= 0xFFFF:
        head = bytes([0xDA]) + n.to_bytes(2, "big")
    else:
        head = bytes([0xDB]) + n.to_bytes(4, "big")
    return head + data


def write(path, data):
    with open(path, "wb") as f:
        f.write(data)


def make_files(root, base_url, version):
    data = os.path.join(root, "data")
    os.makedirs(data)
    for name, size in WORD_MAPS.items():
        for prefix in ("", "original_"):
            line = f"{prefix}{name} (stub data)\n".encode()
            write(os.path.join(data, "distribute_" + prefix + name), (line * (size // len(line) + 1))[:size])
    for name in ("hotfix_map", "hotfix_map_zh"):
        write(os.path.join(data, "distribute_" + name), msgpack_str(f"-- {name} (stub data)\nprint('{name}')\n"))
    block = "local WWMVH = 0\n-- zhuitext (stub data)\nG.ZH_UI_TEXT = true\nlocal WWMVHEND = 0\n"
    encrypted = subprocess.run(["openssl", "enc", "-aes-256-cbc", "-base64", "-A", "-K", AES_KEY.hex(), "-iv", AES_IV.hex()],
                               input=block.encode(), capture_output=True, check=True).stdout
    write(os.path.join(data, "zhuitext"), encrypted)

    span = f'<span version-window class="version">{version}</span>' if version else "<span>?</span>"
    page = (f"<html><body><h1>Launcher</h1><p>Phiên bản mới nhất: {span}</p>"
            f'<a download-window class="download" href="{base_url}/update.zip">Tải về</a></body></html>\n')
    write(os.path.join(root, "viethoa"), page.encode("utf-8"))
    with zipfile.ZipFile(os.path.join(root, "update.zip"), "w") as z:
        z.writestr("update/CHANGELOG.txt", f"Launcher {version} (stub update)\n")


def main():
    parser = argparse.ArgumentParser(description=__doc__, formatter_class=argparse.RawDescriptionHelpFormatter)
    parser.add_argument("--port", type=int, default=8731)
    parser.add_argument("--offer-version", default="1.0.0")
    args = parser.parse_args()
    root = tempfile.mkdtemp(prefix="viethoa-stub-")
    make_files(root, f"http://127.0.0.1:{args.port}", args.offer_version)
    handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=root)
    server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), handler)
    print(f"stub server on http://127.0.0.1:{args.port} serving {root}", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
